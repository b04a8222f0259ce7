using UnityEngine;
using System.Collections;

/// <summary>
/// Camera shake: random offsets around the resting position that die away over the duration.
/// </summary>
public class ScriptShake : MonoBehaviour
{
    private Vector3 restPosition;
    private bool isShaking = false;

    public void Shake(float intensity, float duration)
    {
        // A new shake restarts from the resting position, not from the current offset.
        if (isShaking)
        {
            StopAllCoroutines();
            transform.localPosition = restPosition;
        }
        StartCoroutine(AnimShake(intensity, duration));
    }

    private IEnumerator AnimShake(float intensity, float duration)
    {
        isShaking = true;
        restPosition = transform.localPosition;

        float t = 0;
        while (t < 1)
        {
            float amplitude = intensity * (1 - t);
            transform.localPosition = restPosition + new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0);
            yield return null;
            t += Time.deltaTime / duration;
        }

        transform.localPosition = restPosition;
        isShaking = false;
    }
}

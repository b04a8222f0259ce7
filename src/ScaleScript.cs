using UnityEngine;
using System.Collections;

/// <summary>
/// A dialog button that pulses once to draw the eye: it grows by the amplitude (30 %) and shrinks back.
/// </summary>
public class ScaleScript : MonoBehaviour
{
    #region Inspector

    [SerializeField] private float amplitude = 0.3f;

    /// <summary>
    /// The pulse lasts 1 / rate seconds.
    /// </summary>
    [SerializeField] private float rate = 3f;

    #endregion Inspector

    private Vector3 baseScale;
    private bool isPlaying = false;

    public void Play()
    {
        // A coroutine cannot run on an inactive object; a hidden button does not pulse.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (!isPlaying)
        {
            baseScale = transform.localScale;
        }
        StopAllCoroutines();
        StartCoroutine(AnimPulse());
    }

    private IEnumerator AnimPulse()
    {
        isPlaying = true;
        for (float t = 0f; t < 1f; t += rate * Time.deltaTime)
        {
            transform.localScale = myTween.easePulse(baseScale, amplitude, t);
            yield return null;
        }
        transform.localScale = baseScale;
        isPlaying = false;
    }
}

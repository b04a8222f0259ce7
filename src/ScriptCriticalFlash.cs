using UnityEngine;
using System.Collections;

/// <summary>
/// The flash of a critical cut: it grows and fades out where the cut happened, then destroys
/// itself.
/// </summary>
public class ScriptCriticalFlash : MonoBehaviour
{
    #region Inspector

    [SerializeField] private tk2dSprite flash;

    #endregion Inspector

    /// <summary>
    /// Seconds of game time the flash lasts.
    /// </summary>
    private const float DURATION = 0.3f;

    private IEnumerator Start()
    {
        for (float t = 0f; t < 1f; t += Time.deltaTime / DURATION)
        {
            transform.localScale = Vector3.Lerp(new Vector3(0.5f, 0.5f, 1f), new Vector3(1.5f, 1.5f, 1f), t);
            flash.color = new Color(flash.color.r, flash.color.g, flash.color.b, 1f - t);
            yield return null;
        }
        Destroy(gameObject);
    }
}

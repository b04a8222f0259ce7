using UnityEngine;
using System.Collections;

/// <summary>
/// Easing helper for the menu and dialog animations. Every curve takes t from 0 to 1 and returns
/// the start value at 0 and the end value at 1.
/// </summary>
public static class myTween
{
    #region Constants

    /// <summary>
    /// Overshoot of the back curves: about 10 % past the end (or before the start).
    /// </summary>
    private const float BACK_OVERSHOOT = 1.70158f;

    #endregion Constants

    #region Curves

    /// <summary>
    /// Goes a little past the end and settles back on it.
    /// </summary>
    public static Vector3 easeOutBack(Vector3 start, Vector3 end, float t)
    {
        t = t - 1f;
        float f = t * t * ((BACK_OVERSHOOT + 1f) * t + BACK_OVERSHOOT) + 1f;
        return start + (end - start) * f;
    }

    /// <summary>
    /// Pulls back a little behind the start, then speeds up to the end.
    /// </summary>
    public static Vector3 easeInBack(Vector3 start, Vector3 end, float t)
    {
        float f = t * t * ((BACK_OVERSHOOT + 1f) * t - BACK_OVERSHOOT);
        return start + (end - start) * f;
    }

    /// <summary>
    /// Springs past the end a few times with a shrinking swing before it rests on the end.
    /// </summary>
    public static Vector3 easeSpring(Vector3 start, Vector3 end, float t)
    {
        t = Mathf.Clamp01(t);
        float f = (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
        return start + (end - start) * f;
    }

    /// <summary>
    /// Grows the value by up to amplitude (0.5 = half as big again) at t = 0.5 and brings it back
    /// at t = 1.
    /// </summary>
    public static Vector3 easePulse(Vector3 value, float amplitude, float t)
    {
        t = Mathf.Clamp01(t);
        return value * (1f + amplitude * Mathf.Sin(t * Mathf.PI));
    }

    #endregion Curves

    #region Animations

    /// <summary>
    /// Scales the transform from its scale to finalScale in duration seconds of real time, so it
    /// also runs while the game's time is stopped; then deactivates its object if asked.
    /// </summary>
    public static IEnumerator AnimScale(Transform transform, Vector3 finalScale, float duration, bool deactivate)
    {
        Vector3 startScale = transform.localScale;
        float startTime = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
            transform.localScale = Vector3.Lerp(startScale, finalScale, t);
            yield return null;
            t = (Time.realtimeSinceStartup - startTime) / duration;
        }
        transform.localScale = finalScale;

        if (deactivate)
        {
            transform.gameObject.SetActive(false);
        }
    }

    #endregion Animations
}

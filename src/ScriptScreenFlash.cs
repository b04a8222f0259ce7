using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Full-screen flash: fades a colour in, then out, calls back and destroys itself. Runs on real
/// time, so it also finishes while the game is slowed or stopped.
/// </summary>
public class ScriptScreenFlash : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private tk2dSprite sprite;

    #endregion Inspector

    public void Flash(Color color, float fadeIn, float fadeOut, Action onFinished = null)
    {
        StartCoroutine(AnimFlash(color, fadeIn, fadeOut, onFinished));
    }

    private IEnumerator AnimFlash(Color color, float fadeIn, float fadeOut, Action onFinished)
    {
        yield return StartCoroutine(AnimAlpha(color, 0, 1, fadeIn));
        yield return StartCoroutine(AnimAlpha(color, 1, 0, fadeOut));

        if (onFinished != null)
        {
            onFinished();
        }
        Destroy(gameObject);
    }

    private IEnumerator AnimAlpha(Color color, float from, float to, float duration)
    {
        float startTime = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
            sprite.color = new Color(color.r, color.g, color.b, Mathf.Lerp(from, to, t));
            yield return null;
            t = (duration > 0) ? (Time.realtimeSinceStartup - startTime) / duration : 1;
        }
        sprite.color = new Color(color.r, color.g, color.b, to);
    }
}

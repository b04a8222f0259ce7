using UnityEngine;
using System.Collections;

/// <summary>
/// The in-game pause button. It only shows and hides itself; the tap reaches the game through
/// the button's tk2dUIItem, whose message ("Pause") goes to the GameController, and its collider
/// is switched off by the game while taps must not pause.
/// </summary>
public class PauseButton : MonoBehaviour
{
    private const float ANIM_TIME = 0.25f;

    public void Show()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(AnimScale(Vector3.one, false));
    }

    public void Hide()
    {
        if (gameObject.activeInHierarchy)
        {
            StopAllCoroutines();
            StartCoroutine(AnimScale(Vector3.zero, true));
        }
    }

    /// <summary>
    /// Real time, so the button also moves while the game's time is stopped.
    /// </summary>
    private IEnumerator AnimScale(Vector3 finalScale, bool deactivate)
    {
        Vector3 startScale = transform.localScale;
        float startTime = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
            transform.localScale = Vector3.Lerp(startScale, finalScale, t);
            yield return null;
            t = (Time.realtimeSinceStartup - startTime) / ANIM_TIME;
        }
        transform.localScale = finalScale;

        if (deactivate)
        {
            gameObject.SetActive(false);
        }
    }
}

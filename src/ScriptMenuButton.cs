using UnityEngine;
using System.Collections;

/// <summary>
/// A round menu button (settings, back) that slides in to its place and slides out below it.
/// Its place is where it stands in the scene.
/// </summary>
public class ScriptMenuButton : MonoBehaviour
{
    #region Inspector

    /// <summary>
    /// Where the hidden button waits, relative to its place.
    /// </summary>
    [SerializeField] private Vector3 hiddenOffset = new Vector3(0f, -200f, 0f);

    #endregion Inspector

    private Vector3 shownPosition;
    private bool isPlaceKnown = false;

    #region Show / Hide

    public void Show()
    {
        KeepPlace();
        gameObject.SetActive(true);
        Slide(shownPosition, false);
    }

    /// <summary>
    /// Slides out and then deactivates the button.
    /// </summary>
    public void Hide()
    {
        KeepPlace();
        Slide(shownPosition + hiddenOffset, true);
    }

    #endregion Show / Hide

    private void KeepPlace()
    {
        if (!isPlaceKnown)
        {
            isPlaceKnown = true;
            shownPosition = transform.localPosition;
        }
    }

    private void Slide(Vector3 finalPosition, bool deactivate)
    {
        StopAllCoroutines();
        // A coroutine cannot run on an inactive object, so the button jumps to the end instead.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(AnimSlide(finalPosition, deactivate));
        }
        else
        {
            transform.localPosition = finalPosition;
            if (deactivate)
            {
                gameObject.SetActive(false);
            }
        }
    }

    private IEnumerator AnimSlide(Vector3 finalPosition, bool deactivate)
    {
        Vector3 startPosition = transform.localPosition;
        // At 4 per second the slide takes 0.25 s, as the menu bar's.
        for (float t = 0f; t < 1f; t += DefsAnimation.SPEED_MENU_SMALLBTN * Time.deltaTime)
        {
            transform.localPosition = deactivate ? myTween.easeInBack(startPosition, finalPosition, t) : myTween.easeOutBack(startPosition, finalPosition, t);
            yield return null;
        }
        transform.localPosition = finalPosition;
        if (deactivate)
        {
            gameObject.SetActive(false);
        }
    }
}

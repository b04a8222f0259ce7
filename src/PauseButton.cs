using UnityEngine;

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
        StartCoroutine(myTween.AnimScale(transform, Vector3.one, ANIM_TIME, false));
    }

    public void Hide()
    {
        if (gameObject.activeInHierarchy)
        {
            StopAllCoroutines();
            StartCoroutine(myTween.AnimScale(transform, Vector3.zero, ANIM_TIME, true));
        }
    }
}

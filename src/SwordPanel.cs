using UnityEngine;
using System.Collections;

/// <summary>
/// The blade-upgrade panel. isActive tells whether one is open (analytics use it as the last open
/// window); Escape in the game hides it.
/// </summary>
public class SwordPanel : MonoBehaviour
{
    public static bool isActive { get; private set; }

    void OnEnable()
    {
        isActive = true;
    }

    void OnDisable()
    {
        isActive = false;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

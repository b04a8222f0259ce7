using UnityEngine;

/// <summary>
/// The bubble that carries a rebounded item back up (the sword's Bubble ability). Puk pops it.
/// </summary>
public class BubbleScript : MonoBehaviour
{
    public void Puk()
    {
        gameObject.SetActive(false);
    }
}

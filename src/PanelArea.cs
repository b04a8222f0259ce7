using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelArea : MonoBehaviour
{
    public static bool AnimationEnded { get => throw null; set => throw null; }
    public void ShowPanel() => throw null;
    public void HidePanel() => throw null;
}

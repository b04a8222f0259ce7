using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VideoButton : MonoBehaviour
{
    public enum PlayOnType { Ingredients, Xxx }
    public static bool VideoOnScreen => throw null;
    public event Action OnVideoAdWatched;
    public void SetPlayonType(PlayOnType type) => throw null;
    public void ForceDisabled() => throw null;
    public string GetVideoStateForAnalytics() => throw null;
}

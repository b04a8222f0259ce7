using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ---- 2D Toolkit (tk2d) ----
public class tk2dSprite : MonoBehaviour
{
    public void SetSprite(string name) => throw null;
    public Vector3 scale { set => throw null; }
    public Color color { get => throw null; set => throw null; }
    public bool FlipX { set => throw null; }
}

public class tk2dSlicedSprite : MonoBehaviour
{
    public void SetSprite(string name) => throw null;
    public Vector2 dimensions { set => throw null; }
}

public class tk2dSpriteAnimationClip { }

public class tk2dSpriteAnimator : MonoBehaviour
{
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public void Play() => throw null;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text { get => throw null; set => throw null; }
    public int maxChars { set => throw null; }
    public TextAnchor anchor { get => throw null; set => throw null; }
    public Color color { get => throw null; set => throw null; }
    public Vector3 scale { get => throw null; set => throw null; }
    public bool formatting => throw null;
    public Bounds GetEstimatedMeshBoundsForString(string str) => throw null;
}

public class tk2dCamera : MonoBehaviour
{
    public Rect ScreenExtents => throw null;
    public int nativeResolutionWidth => throw null;
    public int nativeResolutionHeight => throw null;
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action<tk2dUIItem> OnClickUIItem;
}

public class tk2dUIToggleButton : MonoBehaviour
{
    public bool IsOn { get => throw null; set => throw null; }
}

public class tk2dUIToggleControl : MonoBehaviour
{
    public bool IsOn { get => throw null; set => throw null; }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public float ContentLength { set => throw null; }
    public float VisibleAreaLength { set => throw null; }
    public float Value { set => throw null; }
    public void SetScrollPercentWithoutEvent(float percent) => throw null;
}

public class tk2dUIMask : MonoBehaviour { }

public class tk2dUITweenItem : MonoBehaviour { }

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ---- EasyFont ----
public class EasyFontTextMesh : MonoBehaviour
{
    public enum TEXT_ANCHOR { UpperLeft, UpperRight, UpperCenter, MiddleLeft, MiddleRight, MiddleCenter, LowerLeft, LowerRight, LowerCenter }
    public string Text { get => throw null; set => throw null; }
    public float Size { get => throw null; set => throw null; }
    public float FontColorAlpha { set => throw null; }
    public TEXT_ANCHOR Textanchor { get => throw null; set => throw null; }
    public void SetColor(Color color) => throw null;
    public void SetShadowColor(Color color) => throw null;
    public Bounds GetEstimatedMeshBoundsForString(string text) => throw null;
}

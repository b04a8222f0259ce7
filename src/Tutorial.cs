using UnityEngine;
using System.Collections;

/// <summary>
/// One in-game tutorial: the cook shown at the start of a level (pose, place, facing) with its
/// bubble text (already localized) and optional icon sprite names.
/// </summary>
public class Tutorial
{
    public int Level;
    public ScriptCook.Type CookType;
    public float PosX;
    public bool Flip;
    public string Text;
    public string[] icons;
}

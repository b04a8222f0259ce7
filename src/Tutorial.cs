using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial
{
    public int Level;
    public ScriptCook.Type CookType;
    public float PosX;
    public bool Flip;
    public string Text;
    public string[] icons;
}

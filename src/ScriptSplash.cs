using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptSplash : MonoBehaviour
{
    public Color color { set => throw null; }
    public float scale { set => throw null; }
    public float Duration { set => throw null; }
}

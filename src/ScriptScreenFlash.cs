using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptScreenFlash : MonoBehaviour
{
    public void Flash(Color color, float fadeIn, float fadeOut, Action onFinished = null) => throw null;
}

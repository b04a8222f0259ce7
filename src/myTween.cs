using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ---- tween helper (myTween) ----
public static class myTween
{
    public static Vector3 easeOutBack(Vector3 start, Vector3 end, float t) => throw null;
    public static Vector3 easeInBack(Vector3 start, Vector3 end, float t) => throw null;
    public static Vector3 easeSpring(Vector3 start, Vector3 end, float t) => throw null;
    public static Vector3 easePulse(Vector3 value, float amplitude, float t) => throw null;
}

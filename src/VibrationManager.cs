using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class VibrationManager
{
    public static void Vibrate(long milliseconds) => throw null;
}

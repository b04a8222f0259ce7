using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device's vibration; the last request is kept for the host to show.
/// </summary>
public static class VibrationManager
{
    public static long LastVibration { get; private set; }

    public static void Vibrate(long milliseconds)
    {
        LastVibration = milliseconds;
        Debug.Log("Vibrate " + milliseconds + " ms");
    }
}

/*
 * Vibrates an Android device for the given number of milliseconds by asking the current Unity
 * activity for its vibrator system service through Java interop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device's vibration, through Android's vibrator service.
/// </summary>
public static class VibrationManager
{
    public static void Vibrate(long milliseconds)
    {
        // Each using block releases its Java reference once the vibrate call returns.
        using (var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
        using (var vibrator = activity.Call<AndroidJavaObject>("getSystemService", "vibrator"))
            vibrator.Call("vibrate", milliseconds);
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayServices
{
    public static bool IsAchievementsShown => throw null;
    public static GooglePlayServices getSingleton() => throw null;
    public bool ShouldAutoConnect() => throw null;
    public void Connect(string reason) => throw null;
    public void AchievementIncrement(string id, int value) => throw null;
    public void AchievementUnlock(string id) => throw null;
}

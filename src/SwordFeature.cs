using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwordFeature
{
    public int UnlockLevel => throw null;
    public int CurrentLevel => throw null;
    public int GetIntValue() => throw null;
    public float GetFloatValue() => throw null;
    public static float GetBonusInterval(int level) => throw null;
    public static float GetDragonEggInterval() => throw null;
    public static float GetMoneyBagInterval() => throw null;
}

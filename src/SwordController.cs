using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwordController
{
    public enum Type { Freeze, Double, Pumpkin, Deflect, Freedom, Combo, Critical, Money, Vajce, Lives /* not referenced; inferred from DefsEconomics.SWORD_LIVES_* */, Bubble }
    public static IEnumerable<SwordFeature> GetFeatureList() => throw null;
    public static SwordController GetSword() => throw null;
    public bool HasFeature(Type type) => throw null;
    public bool HasFeature(Type type, int level) => throw null;
    public SwordFeature GetFeature(Type type) => throw null;
}

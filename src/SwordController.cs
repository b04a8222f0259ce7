using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's sword and its abilities. Each ability unlocks when its level is done and then
/// works on every level after it.
/// </summary>
public class SwordController
{
    public enum Type { Freeze, Double, Pumpkin, Deflect, Freedom, Combo, Critical, Money, Vajce, Lives, Bubble }

    #region Fields
    private static SwordController sword;

    // Unlock level (all before level 8, so each works there), then the value at
    // ability levels 1, 2 and 3: seconds for the bonus effects and the pumpkin interval, counts for
    // deflects and lives, points for combos and criticals, coins per money bag, spring-wave size
    // for the egg, rebound percent for bubbles.
    private static List<SwordFeature> features = new List<SwordFeature>
    {
        new SwordFeature(Type.Double,   2, 5, 7, 9),
        new SwordFeature(Type.Freeze,   3, 5, 7, 9),
        new SwordFeature(Type.Freedom,  3, 5, 7, 9),
        new SwordFeature(Type.Pumpkin,  4, 20, 16, 12),
        new SwordFeature(Type.Deflect,  4, 1, 2, 3),
        new SwordFeature(Type.Combo,    5, 5, 10, 15),
        new SwordFeature(Type.Critical, 5, 10, 15, 20),
        new SwordFeature(Type.Money,    6, 25, 50, 75),
        new SwordFeature(Type.Vajce,    6, 1, 2, 3),
        new SwordFeature(Type.Lives,    7, 1, 2, 3),
        new SwordFeature(Type.Bubble,   7, 10, 15, 20),
    };
    #endregion Fields

    #region Methods
    public static IEnumerable<SwordFeature> GetFeatureList()
    {
        return features;
    }

    public static SwordController GetSword()
    {
        if (sword == null)
        {
            sword = new SwordController();
        }
        return sword;
    }

    /// <summary>
    /// True once the ability's unlock level is done.
    /// </summary>
    public bool HasFeature(Type type)
    {
        return GetFeature(type).CurrentLevel > 0;
    }

    /// <summary>
    /// True when the ability is had and works on the given level, i.e. a level after its unlock.
    /// </summary>
    public bool HasFeature(Type type, int level)
    {
        return HasFeature(type) && level > GetFeature(type).UnlockLevel;
    }

    public SwordFeature GetFeature(Type type)
    {
        return features.Find(f => f.FeatureType == type);
    }
    #endregion Methods
}

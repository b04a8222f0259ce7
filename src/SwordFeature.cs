using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One sword ability. It is had at level 1 once its unlock level (the map's blade point) is done,
/// and its value comes from the ability's table for that level. The static intervals space out the
/// bonuses, dragon eggs and money bags thrown in a level.
/// </summary>
public class SwordFeature
{
    #region Constants
    private const float BONUS_INTERVAL = 12f;
    private const float BONUS_INTERVAL_MIN = 6f;
    // Each level takes this much off the bonus interval, down to the minimum.
    private const float BONUS_INTERVAL_STEP = 0.1f;
    private const float DRAGON_EGG_INTERVAL = 20f;
    private const float MONEY_BAG_INTERVAL = 15f;
    #endregion Constants

    #region Fields
    private float[] values;
    #endregion Fields

    public SwordFeature(SwordController.Type type, int unlockLevel, params float[] values)
    {
        FeatureType = type;
        UnlockLevel = unlockLevel;
        this.values = values;
    }

    #region Properties
    public SwordController.Type FeatureType { get; private set; }
    public int UnlockLevel { get; private set; }

    /// <summary>
    /// 1 once the unlock level is done, 0 before.
    /// </summary>
    public int CurrentLevel
    {
        get { return PlayerData.currentLevel > UnlockLevel ? 1 : 0; }
    }
    #endregion Properties

    #region Methods
    public int GetIntValue()
    {
        return (int)GetFloatValue();
    }

    public float GetFloatValue()
    {
        int index = CurrentLevel > 0 ? CurrentLevel - 1 : 0;
        return values[index];
    }

    public static float GetBonusInterval(int level)
    {
        float interval = BONUS_INTERVAL - level * BONUS_INTERVAL_STEP;
        return interval > BONUS_INTERVAL_MIN ? interval : BONUS_INTERVAL_MIN;
    }

    public static float GetDragonEggInterval()
    {
        return DRAGON_EGG_INTERVAL;
    }

    public static float GetMoneyBagInterval()
    {
        return MONEY_BAG_INTERVAL;
    }
    #endregion Methods
}

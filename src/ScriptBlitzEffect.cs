using System;
using UnityEngine;

/// <summary>
/// The chain meter. Items sliced in combos feed the chain; every ItemsPerLevel items raise its
/// level (up to MaxLevel), and each level speeds the game up a little. A chain not fed by a new
/// combo within ChainTime is lost.
/// </summary>
public class ScriptBlitzEffect : MonoBehaviour
{
    #region Fields

    private const int ItemsPerLevel = 4;
    private const int MaxLevel = 6;
    private const float ChainTime = 3f;
    private const float TimescalePerLevel = 0.05f;

    public event Action<ScriptBlitzEffect> OnChainLevelChanged;

    private int itemsInChain;
    private float chainTimer;

    #endregion

    #region Properties

    public int Level { get; private set; }

    /// <summary>
    /// Items in the running chain; adding to it restarts the chain's time.
    /// </summary>
    public int ItemsInChain
    {
        get { return itemsInChain; }
        set
        {
            itemsInChain = value;
            chainTimer = ChainTime;
            SetLevel(Math.Min(itemsInChain / ItemsPerLevel, MaxLevel));
        }
    }

    /// <summary>
    /// The highest level reached.
    /// </summary>
    public int MaxChain { get; private set; }

    /// <summary>
    /// Chains started (level 1 reached from 0).
    /// </summary>
    public int ChainStartCount { get; private set; }

    /// <summary>
    /// Chains that ran out of time.
    /// </summary>
    public int ChainLostCounter { get; private set; }

    /// <summary>
    /// Chains that reached the highest level.
    /// </summary>
    public int ExtremeChainCount { get; private set; }

    public float DeltaTimescale
    {
        get { return Level * TimescalePerLevel; }
    }

    #endregion

    private void Update()
    {
        if (itemsInChain == 0)
        {
            return;
        }
        chainTimer -= Time.deltaTime;
        if (chainTimer <= 0)
        {
            if (Level > 0)
            {
                ChainLostCounter++;
            }
            Break();
        }
    }

    /// <summary>
    /// Ends the chain at once.
    /// </summary>
    public void Break()
    {
        itemsInChain = 0;
        SetLevel(0);
    }

    private void SetLevel(int level)
    {
        if (level == Level)
        {
            return;
        }
        if (Level == 0 && level > 0)
        {
            ChainStartCount++;
        }
        if (level == MaxLevel)
        {
            ExtremeChainCount++;
        }
        Level = level;
        MaxChain = Math.Max(MaxChain, level);
        if (OnChainLevelChanged != null)
        {
            OnChainLevelChanged(this);
        }
    }
}

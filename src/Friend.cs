using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A leaderboard entry: the player, a signed-in friend or a virtual friend. Scores maps a level to
/// the best score on it. Cups count the levels where this friend is the top player.
/// </summary>
public class Friend
{
    #region Constants
    // Countries follow each other on the map, 18 levels each: Italy 1-18, Usa 19-36, Egypt 37-54,
    // Russia 55-72.
    private const int LEVELS_PER_COUNTRY = 18;
    #endregion Constants

    #region Fields
    public Dictionary<int, int> Scores = new Dictionary<int, int>();
    #endregion Fields

    public Friend(string uid, string name, bool isVirtual, string virtualAvatar)
    {
        UID = uid;
        Name = name;
        this.isVirtual = isVirtual;
        VirtualAvatar = virtualAvatar;
    }

    #region Properties
    public string UID { get; private set; }
    public string Name { get; private set; }
    public bool isVirtual { get; private set; }
    public string VirtualAvatar { get; private set; }

    public int Cups
    {
        get
        {
            int cups = 0;
            foreach (int level in Scores.Keys)
            {
                if (IsTopOn(level))
                {
                    cups++;
                }
            }
            return cups;
        }
    }

    public int TotalScores
    {
        get
        {
            int total = 0;
            foreach (int score in Scores.Values)
            {
                total += score;
            }
            return total;
        }
    }
    #endregion Properties

    #region Methods
    /// <summary>
    /// countryIndex 0 is Italy, 1 Usa, 2 Egypt, 3 Russia.
    /// </summary>
    public int GetScoreInCountry(int countryIndex)
    {
        int total = 0;
        int firstLevel = countryIndex * LEVELS_PER_COUNTRY + 1;
        for (int level = firstLevel; level < firstLevel + LEVELS_PER_COUNTRY; level++)
        {
            total += GetScoreByLevel(level);
        }
        return total;
    }

    /// <summary>
    /// Cups on the country's levels that exist; countryIndex as in GetScoreInCountry.
    /// </summary>
    public int GetCupsInCountry(int countryIndex)
    {
        int cups = 0;
        int firstLevel = countryIndex * LEVELS_PER_COUNTRY + 1;
        for (int level = firstLevel; level < firstLevel + LEVELS_PER_COUNTRY; level++)
        {
            if (ScriptLevelUpdater.GetLevel(level) != null && IsTopOn(level))
            {
                cups++;
            }
        }
        return cups;
    }

    public int GetScoreByLevel(int level)
    {
        int score;
        if (Scores.TryGetValue(level, out score))
        {
            return score;
        }
        return 0;
    }

    private bool IsTopOn(int level)
    {
        if (GetScoreByLevel(level) <= 0)
        {
            return false;
        }
        Friend top = PlayerData.GetTopPlayer(level);
        return top != null && top.UID == UID;
    }
    #endregion Methods
}

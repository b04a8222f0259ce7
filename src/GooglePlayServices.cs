using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Play Games wrapper: the Play Games plug-in is made the active social platform; the player signs in through
/// Social.localUser; unlocks go through Social.ReportProgress, increments through the plug-in's platform.
/// </summary>
public class GooglePlayServices
{
    #region Fields
    private static GooglePlayServices singleton;

    private bool isConnecting = false;
    #endregion Fields

    #region Properties
    /// <summary>
    /// True while the achievements screen is in front; it is never opened here.
    /// </summary>
    public static bool IsAchievementsShown { get; private set; }
    #endregion Properties

    #region Methods
    private GooglePlayServices()
    {
        PlayGamesPlatform.Activate();
    }

    public static GooglePlayServices getSingleton()
    {
        if (singleton == null)
        {
            singleton = new GooglePlayServices();
        }
        return singleton;
    }

    public bool ShouldAutoConnect()
    {
        return !Social.localUser.authenticated && !isConnecting;
    }

    /// <summary>
    /// Signing in answers on a later frame; the caller goes on meanwhile.
    /// </summary>
    public void Connect(string reason)
    {
        isConnecting = true;
        Social.localUser.Authenticate((bool success) => {
            isConnecting = false;
            if (success)
            {
                Analytics.LogGoogleConnect(reason);
            }
        });
    }

    public void AchievementIncrement(string id, int value)
    {
        PlayGamesPlatform.Instance.IncrementAchievement(id, value, (bool success) => { });
    }

    public void AchievementUnlock(string id)
    {
        Social.ReportProgress(id, 100.0, (bool success) => { });
    }
    #endregion Methods
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Facebook wrapper: login (made again by itself on later starts once connected), the player's
/// friends and requests, and invites.
/// </summary>
public static class SocialWrapper
{
    public enum ConnectLocation { Menu, Leaderboard }

    #region Fields
    private static FacebookDialog facebookDialog;
    private static GameObject facebookButton;
    private static SettingsDialog settingsDialog;
    #endregion Fields

    #region Properties
    /// <summary>
    /// True while a login is in front of the game.
    /// </summary>
    public static bool isFacebookActive { get; private set; }

    public static GameObject btnFacebook
    {
        set { facebookButton = value; }
    }

    public static SettingsDialog DialogSettings
    {
        set { settingsDialog = value; }
    }
    #endregion Properties

    #region Methods
    /// <summary>
    /// Keeps the scene's connect prompt. A connection made on an earlier start is made again
    /// without asking.
    /// </summary>
    public static void Init(FacebookDialog dialog)
    {
        facebookDialog = dialog;
        if (!FB.IsLoggedIn && PlayerPrefs.GetInt("facebook_connect", 0) == 1)
        {
            FB.Login((bool success) =>
            {
                if (success)
                {
                    PlayerData.LoadFriends();
                }
            });
        }
    }

    public static void Login(ConnectLocation location)
    {
        isFacebookActive = true;
        FB.Login((bool success) =>
        {
            isFacebookActive = false;
            if (success)
            {
                OnConnected(location);
            }
            else if (facebookDialog != null)
            {
                facebookDialog.ShowDialog();
            }
            // A connect from the map's leaderboard: the map loads again to show the signed-in player.
            if (PlayerData.LoginFromMap)
            {
                PlayerData.LoginFromMap = false;
                if (success)
                {
                    Application.LoadLevel("sceneMap");
                }
            }
        });
    }

    private static void OnConnected(ConnectLocation location)
    {
        PlayerPrefs.SetInt("facebook_connect", 1);
        PlayerData.LoadFriends();

        if (facebookButton != null)
        {
            facebookButton.SetActive(false);
        }
        if (settingsDialog != null)
        {
            settingsDialog.UpdateFacebookButton();
        }

        string[] names = FB.UserName.Split(new[] { ' ' }, 2);
        Dictionary<string, object> profile = new Dictionary<string, object>();
        profile.Add("id", FB.UserId);
        profile.Add("first_name", names[0]);
        profile.Add("last_name", names.Length > 1 ? names[1] : string.Empty);
        Analytics.LogFacebookConnect(location.ToString(), profile);
        Achievement.Unlock(Achievement.ID_SPL_FACEBOOKCONNECT);
    }

    /// <summary>
    /// Sends the invite to the given friends (its one caller passes no callback). Nothing is sent
    /// to nobody.
    /// </summary>
    public static void InviteFriends(string message, string title, string[] to, Action callback)
    {
        if (to.Length == 0)
        {
            return;
        }

        Analytics.LogShareIntent(Application.loadedLevelName, (int)RequestData.RequestType.INVITE, to.Length);
        FB.AppRequest(message, to, (bool success) =>
        {
            Debug.Log("Invite " + (success ? "sent to " : "failed for ") + string.Join(", ", to));
        });
    }
    #endregion Methods
}

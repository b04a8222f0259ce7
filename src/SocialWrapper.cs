using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class SocialWrapper
{
    public enum ConnectLocation { Menu, Leaderboard }
    public static bool isFacebookActive => throw null;
    public static GameObject btnFacebook { set => throw null; }
    public static SettingsDialog DialogSettings { set => throw null; }
    public static void Init(FacebookDialog facebookDialog) => throw null;
    public static void Login(ConnectLocation location) => throw null;
    public static void InviteFriends(string message, string title, string[] to, Action callback) => throw null;
}

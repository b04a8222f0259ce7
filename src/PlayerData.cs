using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class PlayerData
{
    public static int lives => throw null;
    public static int Lives => throw null;
    public static int currentLevel => throw null;
    public static int CurrentLevel => throw null;
    public static int gold => throw null;
    public static string uid => throw null;
    public static List<int> scores => throw null;
    public static List<int> dbStars => throw null;
    public static List<Friend> Friends => throw null;
    public static List<Friend> AllFriends => throw null;
    public static ArrayList PlayerRequests => throw null;
    public static bool LoginFromMap { set => throw null; }
    public static int GetGold() => throw null;
    public static double GetTotalSecondsToFullLives() => throw null;
    public static void AddMoney(int amount) => throw null;
    public static void AddMoney(int amount, Vector3 fromPosition) => throw null;
    public static void RemoveMoney(int amount, Vector3 fromPosition) => throw null;
    public static void RemoveLife(int level) => throw null;
    public static void AddTryCharge(int level) => throw null;
    public static int GetTryCharge(int level) => throw null;
    public static void SetScore(int level, int score) => throw null;
    public static void ResetLifeTimeBefore() => throw null;
    public static void Save() => throw null;
    public static bool playerIsGuest() => throw null;
    public static SyncScript GetSyncScript() => throw null;
    public static void CreatePlayerSprite(tk2dSprite sprite, string uid) => throw null;
    public static bool IsTopPlayer(int level) => throw null;
    public static Friend GetTopPlayer(int level) => throw null;
    public static List<Friend> SortFriendsByCups() => throw null;
    public static List<Friend> SortFriendsByCupsInCountry(int countryIndex) => throw null;
}

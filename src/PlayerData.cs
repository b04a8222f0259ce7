using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's profile, kept in PlayerPrefs: scores and stars per level (index = level - 1),
/// gold, lives with their refill clock, tries per level, the Facebook uid, friends and requests.
/// </summary>
public static class PlayerData
{
    #region Constants

    public const int MAX_LIVES = 5;
    // One life comes back after this wait; the wait restarts for the next one.
    public const int LIFE_REFILL_SECONDS = 30 * 60;
    public const int MAX_LEVELS = 72;

    private const string GUEST_UID = "guest";
    private const string AVATAR_PLAYER = "avatar";
    private const string AVATAR_PREFIX = "avatar_";

    private const string KEY_SCORES = "pd_scores";
    private const string KEY_STARS = "pd_stars";
    private const string KEY_GOLD = "pd_gold";
    private const string KEY_LIVES = "pd_lives";
    private const string KEY_LIFE_TIME = "pd_lifeTime";
    private const string KEY_UID = "pd_uid";
    private const string KEY_TRY = "pd_try_";

    #endregion Constants

    #region Public vars

    // lives/Lives, currentLevel/CurrentLevel and gold/GetGold() are one value each.
    public static int lives;
    public static int currentLevel;
    public static int gold;

    #endregion Public vars

    #region Private vars

    private static DateTime lifeTimeBefore;
    private static SyncScript syncScript = new SyncScript();
    private static Friend player;
    private static string playerName = "You";
    private static List<Friend> virtualFriends;

    #endregion Private vars

    #region Properties

    public static int Lives
    {
        get
        {
            RefillLives();
            return lives;
        }
    }

    public static int CurrentLevel
    {
        get { return currentLevel; }
    }

    public static string uid { get; private set; }
    public static List<int> scores { get; private set; }
    public static List<int> dbStars { get; private set; }
    public static List<Friend> Friends { get; private set; }
    public static List<Friend> AllFriends { get; private set; }
    public static ArrayList PlayerRequests { get; private set; }
    public static bool LoginFromMap { get; set; }

    #endregion Properties

    static PlayerData()
    {
        Load();
    }

    #region Load and save

    /// <summary>
    /// Reads the profile from PlayerPrefs. Friends and requests start empty until LoadFriends.
    /// </summary>
    public static void Load()
    {
        scores = ParseList(PlayerPrefs.GetString(KEY_SCORES, ""));
        dbStars = ParseList(PlayerPrefs.GetString(KEY_STARS, ""));
        while (dbStars.Count < scores.Count)
        {
            dbStars.Add(0);
        }
        currentLevel = scores.Count + 1;
        gold = PlayerPrefs.GetInt(KEY_GOLD, 0);
        lives = PlayerPrefs.GetInt(KEY_LIVES, MAX_LIVES);
        long ticks;
        lifeTimeBefore = long.TryParse(PlayerPrefs.GetString(KEY_LIFE_TIME, ""), out ticks)
            ? new DateTime(ticks, DateTimeKind.Utc) : DateTime.UtcNow;
        uid = PlayerPrefs.GetString(KEY_UID, GUEST_UID);

        Friends = new List<Friend>();
        AllFriends = new List<Friend>();
        PlayerRequests = new ArrayList();
        player = null;
        virtualFriends = null;
    }

    public static void Save()
    {
        PlayerPrefs.SetString(KEY_SCORES, string.Join(",", scores.Select(s => s.ToString()).ToArray()));
        PlayerPrefs.SetString(KEY_STARS, string.Join(",", dbStars.Select(s => s.ToString()).ToArray()));
        PlayerPrefs.SetInt(KEY_GOLD, gold);
        PlayerPrefs.SetInt(KEY_LIVES, lives);
        PlayerPrefs.SetString(KEY_LIFE_TIME, lifeTimeBefore.Ticks.ToString());
        PlayerPrefs.SetString(KEY_UID, uid);
    }

    private static List<int> ParseList(string data)
    {
        List<int> list = new List<int>();
        foreach (string s in data.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            list.Add(int.Parse(s));
        }
        return list;
    }

    public static SyncScript GetSyncScript()
    {
        return syncScript;
    }

    #endregion Load and save

    #region Scores

    /// <summary>
    /// Keeps the best score of a level and the most stars it has earned. Playing the next level
    /// adds its entry, which moves currentLevel on.
    /// </summary>
    public static void SetScore(int level, int score)
    {
        while (scores.Count < level)
        {
            scores.Add(0);
        }
        while (dbStars.Count < level)
        {
            dbStars.Add(0);
        }
        if (score > scores[level - 1])
        {
            scores[level - 1] = score;
        }
        dbStars[level - 1] = Math.Max(dbStars[level - 1], Common.getStars(level, scores[level - 1]));
        currentLevel = scores.Count + 1;
        Save();
    }

    public static void AddTryCharge(int level)
    {
        PlayerPrefs.SetInt(KEY_TRY + level, GetTryCharge(level) + 1);
    }

    public static int GetTryCharge(int level)
    {
        return PlayerPrefs.GetInt(KEY_TRY + level, 0);
    }

    #endregion Scores

    #region Gold

    public static int GetGold()
    {
        return gold;
    }

    public static void AddMoney(int amount)
    {
        gold += amount;
        Save();
    }

    /// <summary>
    /// The gold panel shown on screen animates the coins to its new value and raises
    /// PanelArea.AnimationEnded; without a panel there is nothing to wait for.
    /// </summary>
    public static void AddMoney(int amount, Vector3 fromPosition)
    {
        StartCoinAnimation();
        AddMoney(amount);
    }

    public static void RemoveMoney(int amount, Vector3 fromPosition)
    {
        StartCoinAnimation();
        gold -= amount;
        Save();
    }

    private static void StartCoinAnimation()
    {
        PanelArea.AnimationEnded = UnityEngine.Object.FindObjectOfType<PanelArea>() == null;
    }

    #endregion Gold

    #region Lives

    /// <summary>
    /// Gives back one life for every full refill wait since the clock started.
    /// </summary>
    private static void RefillLives()
    {
        if (lives >= MAX_LIVES)
        {
            return;
        }
        int refills = (int)((DateTime.UtcNow - lifeTimeBefore).TotalSeconds / LIFE_REFILL_SECONDS);
        if (refills > 0)
        {
            lives = Math.Min(MAX_LIVES, lives + refills);
            lifeTimeBefore = lifeTimeBefore.AddSeconds(refills * LIFE_REFILL_SECONDS);
            Save();
        }
    }

    public static double GetTotalSecondsToFullLives()
    {
        RefillLives();
        if (lives >= MAX_LIVES)
        {
            return 0;
        }
        double nextLife = LIFE_REFILL_SECONDS - (DateTime.UtcNow - lifeTimeBefore).TotalSeconds;
        return nextLife + (MAX_LIVES - lives - 1) * LIFE_REFILL_SECONDS;
    }

    public static void RemoveLife(int level)
    {
        RefillLives();
        if (lives <= 0)
        {
            return;
        }
        if (lives == MAX_LIVES)
        {
            lifeTimeBefore = DateTime.UtcNow;
        }
        lives--;
        Save();
    }

    /// <summary>
    /// With all lives in hand the refill clock starts over from now.
    /// </summary>
    public static void ResetLifeTimeBefore()
    {
        RefillLives();
        if (lives >= MAX_LIVES)
        {
            lifeTimeBefore = DateTime.UtcNow;
            Save();
        }
    }

    #endregion Lives

    #region Social

    public static bool playerIsGuest()
    {
        return !FB.IsLoggedIn;
    }

    /// <summary>
    /// Called after a Facebook login: the uid, friends who play (Friends) with their scores per
    /// level, all friends (AllFriends, the playing ones first in Friends' order, as InviteDialog
    /// expects) and the requests sent to the player.
    /// </summary>
    public static void LoadFriends()
    {
        if (!FB.IsLoggedIn)
        {
            return;
        }
        uid = FB.UserId;
        playerName = FB.UserName;
        player = null;

        Friends = new List<Friend>();
        AllFriends = new List<Friend>();
        foreach (var f in FB.Friends)
        {
            Friend friend = new Friend(f.Id, f.Name, false, "");
            friend.Scores = new Dictionary<int, int>(f.Scores);
            if (f.Installed)
            {
                AllFriends.Insert(Friends.Count, friend);
                Friends.Add(friend);
            }
            else
            {
                AllFriends.Add(friend);
            }
        }

        foreach (RequestData old in PlayerRequests)
        {
            if (old != null)
            {
                UnityEngine.Object.Destroy(old.gameObject);
            }
        }
        PlayerRequests = new ArrayList();
        foreach (var r in FB.Requests)
        {
            GameObject holder = new GameObject("PlayerRequest");
            UnityEngine.Object.DontDestroyOnLoad(holder);
            RequestData request = holder.AddComponent<RequestData>();
            request.PlayerUID = r.From;
            request.FriendUID = uid;
            request.Type = r.Type;
            request.Reserved = r.Data;
            PlayerRequests.Add(request);
        }
        Save();
    }

    /// <summary>
    /// The uid's avatar picture; the guest has the plain avatar.
    /// </summary>
    public static void CreatePlayerSprite(tk2dSprite sprite, string uid)
    {
        if (uid == GUEST_UID || string.IsNullOrEmpty(uid))
        {
            sprite.SetSprite(AVATAR_PLAYER);
        }
        else
        {
            sprite.SetSprite(AVATAR_PREFIX + uid);
        }
    }

    #endregion Social

    #region Leaderboards

    private static Friend GetPlayer()
    {
        if (player == null || player.UID != uid)
        {
            player = new Friend(uid, playerName, false, "");
        }
        for (int i = 0; i < scores.Count; i++)
        {
            SetFriendScore(player, i + 1, scores[i]);
        }
        return player;
    }

    /// <summary>
    /// Three virtual friends; on each level they hold its three score targets, highest first.
    /// </summary>
    private static List<Friend> GetVirtualFriends(int level)
    {
        if (virtualFriends == null)
        {
            virtualFriends = new List<Friend>();
            virtualFriends.Add(new Friend("997", "Paolo", true, "avatar_virtual1"));
            virtualFriends.Add(new Friend("998", "Giulia", true, "avatar_virtual2"));
            virtualFriends.Add(new Friend("999", "Marco", true, "avatar_virtual3"));
        }
        LevelController lc = ScriptLevelUpdater.GetLevel(level);
        if (lc != null)
        {
            SetFriendScore(virtualFriends[0], level, lc.GetScoreTarget3());
            SetFriendScore(virtualFriends[1], level, lc.GetScoreTarget2());
            SetFriendScore(virtualFriends[2], level, lc.GetScoreTarget1());
        }
        return virtualFriends;
    }

    /// <summary>
    /// Writes only a changed score, so a Cups count walking the same scores is not disturbed.
    /// </summary>
    private static void SetFriendScore(Friend friend, int level, int score)
    {
        int old;
        if (!friend.Scores.TryGetValue(level, out old) || old != score)
        {
            friend.Scores[level] = score;
        }
    }

    private static List<Friend> GetEveryone(int level)
    {
        List<Friend> everyone = new List<Friend>();
        everyone.Add(GetPlayer());
        everyone.AddRange(Friends);
        everyone.AddRange(GetVirtualFriends(level));
        return everyone;
    }

    /// <summary>
    /// The best score on the level; the player wins a tie, then friends, then virtual friends.
    /// </summary>
    public static Friend GetTopPlayer(int level)
    {
        Friend top = null;
        foreach (Friend f in GetEveryone(level))
        {
            if (top == null || f.GetScoreByLevel(level) > top.GetScoreByLevel(level))
            {
                top = f;
            }
        }
        return top;
    }

    public static bool IsTopPlayer(int level)
    {
        return GetTopPlayer(level).UID == uid;
    }

    /// <summary>
    /// Everyone, with the virtual friends' scores filled for every level there is.
    /// </summary>
    private static List<Friend> GetLeaderboardFriends()
    {
        for (int level = 1; level <= MAX_LEVELS && ScriptLevelUpdater.GetLevel(level) != null; level++)
        {
            GetVirtualFriends(level);
        }
        return GetEveryone(1);
    }

    public static List<Friend> SortFriendsByCups()
    {
        return GetLeaderboardFriends().OrderByDescending(f => f.Cups).ThenByDescending(f => f.TotalScores).ToList();
    }

    /// <summary>
    /// countryIndex as the country list numbers them: 1 Italy (levels 1-18), 2 Usa (19-36),
    /// 3 Egypt (37-54), 4 Russia (55-72).
    /// </summary>
    public static List<Friend> SortFriendsByCupsInCountry(int countryIndex)
    {
        return GetLeaderboardFriends().OrderByDescending(f => f.GetCupsInCountry(countryIndex - 1))
                       .ThenByDescending(f => f.GetScoreInCountry(countryIndex - 1)).ToList();
    }

    #endregion Leaderboards
}

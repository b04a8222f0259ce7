using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Play Games wrapper, a plain stand-in here since the Play Games plug-in cannot be had: the player is
/// signed in once per run; achievements keep their increments and unlocks per id.
/// </summary>
public class GooglePlayServices
{
    #region Fields
    private static GooglePlayServices singleton;

    private bool isConnected = false;
    private MonoBehaviour signIn;
    private Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
    private HashSet<string> unlockedAchievements = new HashSet<string>();
    #endregion Fields

    #region Properties
    /// <summary>
    /// True while the achievements screen is in front; it is never opened here.
    /// </summary>
    public static bool IsAchievementsShown { get; private set; }
    #endregion Properties

    #region Methods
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
        return !isConnected && signIn == null;
    }

    /// <summary>
    /// Signing in answers on a later frame, as the Play Games sign-in does; the caller goes on meanwhile.
    /// </summary>
    public void Connect(string reason)
    {
        GameObject holder = new GameObject("PlayGamesSignIn");
        UnityEngine.Object.DontDestroyOnLoad(holder);
        signIn = holder.AddComponent<MonoBehaviour>();
        signIn.StartCoroutine(SignIn(reason));
    }

    private IEnumerator SignIn(string reason)
    {
        yield return null;
        isConnected = true;
        Debug.Log("Play Games connected (" + reason + ")");
        Analytics.LogGoogleConnect(reason);
        UnityEngine.Object.Destroy(signIn.gameObject);
    }

    public void AchievementIncrement(string id, int value)
    {
        int steps;
        achievementSteps.TryGetValue(id, out steps);
        achievementSteps[id] = steps + value;
        Debug.Log("Achievement " + id + " +" + value + " = " + achievementSteps[id]);
    }

    public void AchievementUnlock(string id)
    {
        if (unlockedAchievements.Add(id))
        {
            Debug.Log("Achievement " + id + " unlocked");
        }
    }

    /// <summary>
    /// The steps incremented so far for an achievement id (for the host and tests).
    /// </summary>
    public int GetAchievementSteps(string id)
    {
        int steps;
        achievementSteps.TryGetValue(id, out steps);
        return steps;
    }

    public bool IsAchievementUnlocked(string id)
    {
        return unlockedAchievements.Contains(id);
    }
    #endregion Methods
}

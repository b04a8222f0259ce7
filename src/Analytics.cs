/*
 * Reports player activity to Mixpanel as events, and keeps Mixpanel super properties and the user
 * profile in step with each report. A small set of running totals lives in static fields and
 * survives restarts: first-use and connect dates, session count, USD spent, and gold accumulated
 * and spent. Whenever a method changes one of these totals it calls Save. Save serializes the
 * totals to JSON through GetSyncData, hands that JSON to the sync script for non-guest players,
 * then encrypts it and writes it under persistentDataPath. LogApplicationStart calls Load before
 * LogGameOpened, so the restored session count is the one that gets incremented and saved.
 * SetSyncData lets externally supplied JSON replace the totals and re-saves them.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.IO;
using SimpleJSON;
using System.Collections.Generic;

/// <summary>
/// All convinient analytics actions that need to be register
/// Using mixpanel service
/// </summary>
public static class Analytics
{
    /// <summary>
    /// Incremented only by LogGameOpened and overwritten by SetData when saved data is restored. It
    /// is persisted, so it counts sessions across launches rather than within one.
    /// </summary>
    public static int SessionsCounter { get; private set; }

	/// <summary>
	/// GameQuit sends the member name through ToString, so renaming a member changes the value
	/// reported to Mixpanel; the numeric values are not sent.
	/// </summary>
	public enum CloseType
	{
		Classic = 0, 
		ToBackground = 1
	}

	/// <summary>
	/// Sent by name in the GameOpened event's OpenType property, so the member names are the values
	/// seen in Mixpanel.
	/// </summary>
	public enum OpenType
	{
		Classic = 0, 
		FromBackground = 1
	}

    /// <summary>
    /// Concatenated directly onto Application.persistentDataPath with no path separator, which is
    /// why the name carries its own leading slash.
    /// </summary>
    private const string FILENAME = "/analytics.data";
    /// <summary>
    /// Used both when writing dates in GetSyncData and as the first format ParseDate tries, so
    /// changing it changes how existing saved dates are read.
    /// </summary>
    private const string DATE_FORMAT = "yyyy-MM-dd";

    /// <summary>
    /// Starts as the moment the class is initialised. On a first run there is no file to load, so
    /// this value stands and the first Save persists it; later runs replace it from the file.
    /// </summary>
    static DateTime DateFirstUse = DateTime.Now;
    /// <summary>
    /// MinValue is the "never connected" marker. LogFacebookConnect and RefreshSuperProperties both
    /// compare against it, so any other default would make an unconnected player look connected.
    /// </summary>
    static DateTime DateFacebookConnect = DateTime.MinValue;
    static DateTime DateGoogleConnect = DateTime.MinValue;
    /// <summary>
    /// Running totals that only grow through += in the Log methods. They are persisted by Save and
    /// replaced wholesale by SetData.
    /// </summary>
    static float StoreCumulateUSDSpent = 0f;
    static int TotalGoldAccumulated = 0;
    static int TotalGoldSpent = 0;

    /// <summary>
    /// Runs once, before the first use of any Analytics member. The device and screen values are
    /// read at that moment and are not refreshed later, apart from Asset Bundle ID, which
    /// LogAssetBundleDownloaded overwrites.
    /// </summary>
    static Analytics()
    {
		SessionsCounter = 0;

        //Set device SuperProperties
        Mixpanel.SetSuperProperty("$app_version", Common.BundleVersion);
        Mixpanel.SetSuperProperty("$model", SystemInfo.deviceModel);
        Mixpanel.SetSuperProperty("$os", SystemInfo.operatingSystem); 
        Mixpanel.SetSuperProperty("$screen_dpi", Screen.dpi);
        Mixpanel.SetSuperProperty("$screen_height", Screen.height);
        Mixpanel.SetSuperProperty("$screen_width", Screen.width);
        // Counts only local-area reachability as Wi-Fi, and is sent as the bool's string form
        // rather than as a bool.
        Mixpanel.SetSuperProperty("$wifi", (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork).ToString());
		Mixpanel.SetSuperProperty("Asset Bundle ID", ScriptLevelUpdater.currentLevelVersion);
		Mixpanel.SetSuperProperty("IsRoot", Common.isRoot);

		//device stats
		Mixpanel.SetSuperProperty("VRAM", SystemInfo.graphicsMemorySize);
		Mixpanel.SetSuperProperty("SRAM", SystemInfo.systemMemorySize);
		Mixpanel.SetSuperProperty("GPU", SystemInfo.graphicsDeviceName);
		Mixpanel.SetSuperProperty("CPU", SystemInfo.processorType);
		Mixpanel.SetSuperProperty("CPU Cores", SystemInfo.processorCount);
		Mixpanel.SetSuperProperty("ShaderLevel", SystemInfo.graphicsShaderLevel);
		Mixpanel.SetSuperProperty("PixelFillrate", SystemInfo.graphicsPixelFillrate);
    }

    /// <summary>
    /// Treats a missing save file as a fresh install. GameOpened is sent before Install, and
    /// LogGameOpened's Save creates the file, so Install fires only until the first successful
    /// save.
    /// </summary>
    public static void LogApplicationStart()
    {
		// Load returns false only when the file does not exist. When the file exists, Load also
		// restores the totals and refreshes super properties before the session is counted.
		bool firstUse = !Load();

        //Game Opened
        LogGameOpened(OpenType.Classic);

        // Analytics's Install
        if (firstUse)
		{
			Mixpanel.SendEvent("Install");
		}
    }

    /// <summary>
    /// Called from SetData after a load or sync. It pushes every persisted total, plus live
    /// PlayerData values, to both the super properties and the user profile, so both reflect the
    /// restored state in one pass.
    /// </summary>
    private static void RefreshSuperProperties()
    {
        string facebookConnect = (DateFacebookConnect == DateTime.MinValue ? "Never" : DateFacebookConnect.ToString("s"));
        string googleConnect = (DateGoogleConnect == DateTime.MinValue ? "Never" : DateGoogleConnect.ToString("s"));
        // Whole days are truncated and 1 is added so the first day counts as day 1. For example,
        // 2.7 days since first use gives (int)2.7 = 2, plus 1 = 3.
        int daysSinceFirstUse = (((int)(DateTime.Now - DateFirstUse).TotalDays) + 1);

		Mixpanel.SetSuperProperty("First Use", DateFirstUse.ToString("s"));
		Mixpanel.SetSuperProperty("Facebook Connect", facebookConnect);
		Mixpanel.SetSuperProperty("Google Connect", googleConnect);
		Mixpanel.SetSuperProperty("Days In App", daysSinceFirstUse);
		Mixpanel.SetSuperProperty("Sessions Counter", SessionsCounter);
		// Derived as the number of entries in PlayerData.scores plus one; with 4 entries the
		// reported Current Level is 5.
		Mixpanel.SetSuperProperty("Current Level", PlayerData.scores.Count + 1);
		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
		Mixpanel.SetSuperProperty("Current Gold", PlayerData.gold);
		Mixpanel.SetSuperProperty("Total Gold Accmulated", TotalGoldAccumulated);
		Mixpanel.SetSuperProperty("Total Gold Spent", TotalGoldSpent);
		Mixpanel.SetSuperProperty("Cumulate USD Spent", StoreCumulateUSDSpent);

        Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set,
		                           new Dictionary<string, object> {
			{ "First Use", DateFirstUse.ToString("s") },
            { "Facebook Connect", facebookConnect },
            { "Google Connect", googleConnect },
			{ "Days In App", daysSinceFirstUse },
			{ "Sessions Counter", SessionsCounter },
			{ "Current Level", PlayerData.scores.Count + 1 },
			{ "Current Lives", PlayerData.Lives },
			{ "Current Gold", PlayerData.gold },
			{ "Total Gold Accmulated", TotalGoldAccumulated },
			{ "Total Gold Spent", TotalGoldSpent },
			{ "Cumulate USD Spent", StoreCumulateUSDSpent }
		});
	}

    /// <summary>
    /// Serves both cold starts and returns from background, which the OpenType argument tells
    /// apart. Every call counts a session and saves.
    /// </summary>
    public static void LogGameOpened(OpenType openType)
    {
        SessionsCounter++;

		// Same derivation as in RefreshSuperProperties, so Days In App stays consistent between a
		// load and a session open.
		int daysSinceFirstUse = (((int)(DateTime.Now - DateFirstUse).TotalDays) + 1);

		Mixpanel.SetSuperProperty("Sessions Counter", SessionsCounter);
		Mixpanel.SetSuperProperty("Days In App", daysSinceFirstUse);
		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);

		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set,
		                           new Dictionary<string, object> {
			{ "Sessions Counter", SessionsCounter },
			{ "Days In App", daysSinceFirstUse },
			{ "Current Lives", PlayerData.Lives }});

		Mixpanel.SendEvent("GameOpened", new Dictionary<string, object> { { "OpenType", openType.ToString() } });

		// Persists the incremented session count; without this call a restart would reload the old
		// count.
		Save();
    }

	/// <summary>
	/// Sends no Save. Only live values are reported, and the scene name comes from
	/// Application.loadedLevelName at the moment of the call.
	/// </summary>
	public static void LogGameQuit(CloseType closeType, string activeDialog)
	{
		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
		
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set,
		                           new Dictionary<string, object> {
			{ "Current Lives", PlayerData.Lives }});

		Mixpanel.SendEvent("GameQuit", new Dictionary<string, object>{ { "CloseType", closeType.ToString() },
			                                                           { "ActiveScene", Application.loadedLevelName },
			                                                           { "ActiveDialog", activeDialog }});
	}

    /// <summary>
    /// Records the first-connect date once, and copies selected fields from the Facebook profile
    /// dictionary into the Mixpanel profile. Everything is gathered into a single set operation
    /// along with Current Lives.
    /// </summary>
    public static void LogFacebookConnect(string connectLocation, Dictionary<string, object> profile)
    {
        bool isDirtyMarked = false;
        var mixPanelProfile = new Dictionary<string, object>();

        // Later connects leave the stored date unchanged, so Facebook Connect keeps the first time
        // the player connected.
        if (DateFacebookConnect == DateTime.MinValue)
        {
            DateFacebookConnect = DateTime.Now;
			Mixpanel.SetSuperProperty("Facebook Connect", DateFacebookConnect.ToString("s"));
			mixPanelProfile.Add("Facebook Connect", DateFacebookConnect.ToString("s"));

            isDirtyMarked = true;
        }

        if (profile != null)
        {
            // The id, first_name and last_name keys are read without ContainsKey checks, so a
            // profile missing any of them throws KeyNotFoundException before anything is sent.
            mixPanelProfile.Add("FacebookUID", profile["id"]);
            mixPanelProfile.Add("$name", profile["first_name"] + " " + profile["last_name"]);

            // Age is days since the birthday divided by 365 and then rounded; 9131 days gives
            // 25.02, which rounds to 25. Invariant-culture parsing reads a value like 05/06/1990
            // as month 5.
            if (profile.ContainsKey("birthday"))
                mixPanelProfile.Add("DemographicDataAge", Mathf.RoundToInt((float)(DateTime.Now - DateTime.Parse(profile["birthday"].ToString(), CultureInfo.InvariantCulture)).TotalDays / 365f));
            if (profile.ContainsKey("gender"))
                mixPanelProfile.Add("DemographicDataGender", profile["gender"]);
            if (profile.ContainsKey("email"))
                mixPanelProfile.Add("$email", profile["email"]);
            if (profile.ContainsKey("location"))
            {
                // The location entry must itself be a Dictionary<string, object>; any other type
                // throws InvalidCastException here.
                Dictionary<string, object> location = (Dictionary<string, object>)profile["location"];

                if(location.ContainsKey("name"))
                {
                    // The name is split on commas: "Paris, France" yields "Paris" as city and "
                    // France" (with its leading space) as country. A name with no comma yields one
                    // element, which is stored as the country only.
                    string[] splitLocation = location["name"].ToString().Split(',');
                    if (splitLocation != null)
                    {
                        if (splitLocation.Length > 1) // we have the city too
                        {
                            mixPanelProfile.Add("FbCity", splitLocation[0]);
                            mixPanelProfile.Add("FbCountry", splitLocation[1]);
                        }
                        else if (splitLocation.Length > 0)
                        {
                            mixPanelProfile.Add("FbCountry", splitLocation[0]);
                        }
                    }
                }
            }

            // A supplied profile triggers Save even when the connect date was already set. For
            // non-guest players this also resends the totals to the sync script.
            isDirtyMarked = true;
        }

        if (isDirtyMarked)
            Save();

		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);

		// Added after the optional fields, so the set operation always carries Current Lives even
		// when nothing else changed.
		mixPanelProfile.Add("Current Lives", PlayerData.Lives);
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set, mixPanelProfile);

        Mixpanel.SendEvent("FacebookConnect", new Dictionary<string, object> { { "Location", connectLocation } });
    }

    /// <summary>
    /// Follows the same once-only date rule as LogFacebookConnect, but has no profile data. Save
    /// runs only on the first connect.
    /// </summary>
    public static void LogGoogleConnect(string connectLocation)
    {
        bool isDirtyMarked = false;
        var mixPanelProfile = new Dictionary<string, object>();

        if (DateGoogleConnect == DateTime.MinValue)
        {
            DateGoogleConnect = DateTime.Now;
            Mixpanel.SetSuperProperty("Google Connect", DateGoogleConnect.ToString("s"));
            mixPanelProfile.Add("Google Connect", DateGoogleConnect.ToString("s"));

            isDirtyMarked = true;
        }

        if (isDirtyMarked)
            Save();

        Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);

        mixPanelProfile.Add("Current Lives", PlayerData.Lives);
        Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set, mixPanelProfile);

        Mixpanel.SendEvent("GoogleConnect", new Dictionary<string, object> { { "Location", connectLocation } });
    }

	/// <summary>
	/// Increments Level Started Counter by 1 on every call. Gold bookkeeping and Save run only when
	/// goldSpent is positive, which the default of 0 skips.
	/// </summary>
	public static void LogLevelPlay(int level, int goldSpent = 0)
	{
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
		                           new Dictionary<string, object> {
			{ "Level Started Counter", 1 }});

		Dictionary<string, object> MixPanelUserUpdates = new Dictionary<string, object>();

		if (goldSpent > 0)
		{
			TotalGoldSpent += goldSpent;

			Mixpanel.SetSuperProperty("Current Gold", PlayerData.gold);

			Mixpanel.SetSuperProperty("Total Gold Spent", TotalGoldSpent);

			MixPanelUserUpdates.Add("Current Gold", PlayerData.gold);
			MixPanelUserUpdates.Add("Total Gold Spent", TotalGoldSpent);

			Save();
		}

		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
		MixPanelUserUpdates.Add("Current Lives", PlayerData.Lives);
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set, MixPanelUserUpdates);

		Mixpanel.SendEvent("LevelPlay",	new Dictionary<string, object> { { "Level", level } });
	}

	/// <summary>
	/// Builds three dictionaries: counters to add, profile fields to set, and the LevelResult
	/// event's properties. They are sent in that order near the end of the method.
	/// </summary>
	public static void LogLevelResult(int level, int tryCount, int continueCount, bool hasWon, string videoAvailable, 
		int totalScore, int bonusScore, int bonusIngredientsCount, int comboCount, int wrongHits, int bombHits, 
		int chainMax, int chainCount, int criticalCount, int leaderBoardPosition, string failedType, float percOfIssue,
		List<LevelCompletedDialog.RewardType> rewards = null, int goldAccumulated = 0)
	{
		Dictionary<string, object> MixPanelIncrementProfile = new Dictionary<string, object>();
		Dictionary<string, object> MixPanelSetProfile = new Dictionary<string, object>();
		Dictionary<string, object> MixPanelEvent = new Dictionary<string, object>();

		MixPanelEvent.Add("Level", level);
		MixPanelEvent.Add("ContinueUsed", continueCount);

		//Sword abilities progress
		var swordEnumValues = Enum.GetValues(typeof(SwordController.Type));
		// Adds one SwordAbility[Name] entry per SwordController.Type value, using level 0 when the
		// sword lacks that feature. The key format matches the one LogBladePurchased sets, so both
		// methods update the same profile field.
		foreach (SwordController.Type abilityEnumValue in swordEnumValues)
		{
			MixPanelSetProfile.Add("SwordAbility[" + abilityEnumValue.ToString() + "]", SwordController.GetSword().HasFeature(abilityEnumValue) ?
				SwordController.GetSword().GetFeature(abilityEnumValue).CurrentLevel : 0);

			MixPanelEvent.Add("SwordAbility[" + abilityEnumValue.ToString() + "]", SwordController.GetSword().HasFeature(abilityEnumValue) ?
            	SwordController.GetSword().GetFeature(abilityEnumValue).CurrentLevel : 0);
		}


		if (hasWon) // Win
		{
			MixPanelEvent.Add("Outcome",     "win");
			// The profile receives the new level inside this call, while the Current Level super
			// property is only updated after the LevelResult event has been sent.
			MixPanelSetProfile.Add("Current Level", (PlayerData.scores.Count + 1));

		}
		else // Loss
		{
			MixPanelEvent.Add("Outcome",     "loss");
			MixPanelEvent.Add("FailedType",  failedType);

			// Reads PlayerData.lives, whereas the rest of the method uses PlayerData.Lives. On a
			// loss with it at 0, Zero Lives Counter goes up by 1.
			if(PlayerData.lives == 0)
				MixPanelIncrementProfile.Add("Zero Lives Counter", 1);

		}

		MixPanelEvent.Add("VideoAvailable", videoAvailable);
		MixPanelEvent.Add("PointsTotal", totalScore);
		MixPanelEvent.Add("PointsBonus", bonusScore);
		MixPanelEvent.Add("BonusIngredinetsCount", bonusIngredientsCount);
		MixPanelEvent.Add("ComboCount", comboCount);
		MixPanelEvent.Add("CriticalCount", criticalCount);
		MixPanelEvent.Add("WrongHits", wrongHits);
		MixPanelEvent.Add("BombHits", bombHits);
		MixPanelEvent.Add("ChainMax", chainMax);
		MixPanelEvent.Add("ChainCount", chainCount);
		MixPanelEvent.Add("LeaderBoardPosition", leaderBoardPosition);
		MixPanelEvent.Add("Try", tryCount);
		MixPanelEvent.Add("PercOfIssue", percOfIssue);
		// The plain "Reward" key carries goldAccumulated. The numbered keys below start at 1, so
		// they never overwrite it.
		MixPanelEvent.Add("Reward", goldAccumulated);

		if(rewards != null)
		{
			// With two rewards, the event gains Reward1 and Reward2, each holding the reward
			// enum's name.
			for(int i = 0; i < rewards.Count; i++)
			{
				MixPanelEvent.Add("Reward" + (i + 1) ,rewards[i].ToString());
			}
		}

		if(goldAccumulated > 0)
		{
			TotalGoldAccumulated += goldAccumulated;

			Mixpanel.SetSuperProperty("Current Gold", PlayerData.gold);
			Mixpanel.SetSuperProperty("Total Gold Accmulated", TotalGoldAccumulated);

			MixPanelSetProfile.Add("Current Gold", PlayerData.gold);
			MixPanelSetProfile.Add("Total Gold Accmulated", TotalGoldAccumulated);

			Save();
		}
		
		// Sent even when the dictionary is empty, which happens on wins and on losses with lives
		// remaining.
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add, MixPanelIncrementProfile);

	    Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
		MixPanelSetProfile.Add("Current Lives", PlayerData.Lives);
	    Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set, MixPanelSetProfile);

	    Mixpanel.SendEvent("LevelResult", MixPanelEvent);

		// The Current Level super property is set after SendEvent, so the LevelResult event goes
		// out before this update is applied.
		if(hasWon)
		{
			Mixpanel.SetSuperProperty("Current Level", (PlayerData.scores.Count + 1));
		}
	}

	/// <summary>
	/// Sends only Current Lives and the event; it changes no totals and does not save.
	/// </summary>
	public static void LogLevelQuit(int level)
	{
		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
		
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set,
		                           new Dictionary<string, object> {
			{ "Current Lives", PlayerData.Lives }});

		Mixpanel.SendEvent("LevelQuit",	new Dictionary<string, object> { { "Level", level } });
	}

	/// <summary>
	/// Increments Store Open by 1 on each call, then refreshes Current Lives before sending the
	/// event.
	/// </summary>
	public static void LogStoreOpen(string storeLocation)
	{
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
		                           new Dictionary<string, object> {
			{ "Store Open", 1 }});
		
		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
		
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set,
		                           new Dictionary<string, object> {
			{ "Current Lives", PlayerData.Lives }});

		Mixpanel.SendEvent("StoreOpen",	new Dictionary<string, object> { { "Location", storeLocation } });
	}

	/// <summary>
	/// The counter key embeds itemId, so each item gets its own profile counter, for example "Store
	/// [gems10] Purchase Interest".
	/// </summary>
	public static void LogStorePurchaseInterest(string itemId, float valueUSD, string storeLocation)
	{
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
		                           new Dictionary<string, object> {
			{ "Store [" + itemId + "] Purchase Interest", 1}});
		
	    Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
		
	    Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set,
		                               new Dictionary<string, object> {
			{ "Current Lives", PlayerData.Lives }});

	    Mixpanel.SendEvent("StorePurchaseInterest", new Dictionary<string, object> { { "Item", itemId },
            													                     { "ValueUSD", valueUSD },
                                                                                     { "Location", storeLocation } });
	}

    /// <summary>
    /// Returns before any tracking when valueUSD is zero or negative, so such purchases add nothing
    /// to totals, counters, the charge or the event.
    /// </summary>
    public static void LogStorePurchaseCompletions(string itemId, float valueUSD, string storeLocation, int goldAccumulated)
    {
		if(valueUSD <= 0)
			return;

		Dictionary<string, object> MixPanelUserUpdates = new Dictionary<string, object>();

		// To keep track of all money spent 
		StoreCumulateUSDSpent += valueUSD; 
		Mixpanel.SetSuperProperty("Cumulate USD Spent", StoreCumulateUSDSpent);
		MixPanelUserUpdates.Add("Cumulate USD Spent", StoreCumulateUSDSpent);

		// To keep track who has been purchased along want items
        Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
                                   new Dictionary<string, object> {
            { "Store [" + itemId + "] Purchase Completed", 1 }, { "Purchase Completions", 1 } });

		//track accmulated for the charge
		if(goldAccumulated > 0)
		{
			TotalGoldAccumulated += goldAccumulated;
			Mixpanel.SetSuperProperty("Total Gold Accmulated", TotalGoldAccumulated);
			MixPanelUserUpdates.Add("Total Gold Accmulated", TotalGoldAccumulated);

			Mixpanel.SetSuperProperty("Current Gold", PlayerData.gold);
			MixPanelUserUpdates.Add("Current Gold", PlayerData.gold);
		}

		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);      
		MixPanelUserUpdates.Add("Current Lives", PlayerData.Lives);    
        Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set, MixPanelUserUpdates);

		// Runs on every purchase that passes the USD check, because StoreCumulateUSDSpent has
		// always changed by this point.
		Save();

        // Records revenue of valueUSD against the user, separately from the Cumulate USD Spent
        // profile field.
        Mixpanel.TrackCharge(valueUSD); //Track the money spent

        //Track event user has bought the item and valueUSD
        Mixpanel.SendEvent("StorePurchaseCompletions",  new Dictionary<string, object> { { "ItemPurchased", itemId },
            { "ValueUSD", valueUSD },
            { "Location", storeLocation } });
    }

    /// <summary>
    /// Follows the gold-spent pattern of LogLevelPlay: TotalGoldSpent grows and Save runs only when
    /// goldSpent is positive. Current Lives is set on every call.
    /// </summary>
    public static void LogRefillLivesInterest(string type, string videoAvailable, int goldSpent = 0)
    {
		Dictionary<string, object> MixPanelUserUpdates = new Dictionary<string, object>();

		if (goldSpent > 0)
		{
			TotalGoldSpent += goldSpent;

			Mixpanel.SetSuperProperty("Current Gold", PlayerData.gold);

			Mixpanel.SetSuperProperty("Total Gold Spent", TotalGoldSpent);

			MixPanelUserUpdates.Add("Current Gold", PlayerData.gold);
			MixPanelUserUpdates.Add("Total Gold Spent", TotalGoldSpent);

			Save();
		}

		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
		MixPanelUserUpdates.Add("Current Lives", PlayerData.Lives);
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set, MixPanelUserUpdates);

		Mixpanel.SendEvent("RefillLivesInterest", new Dictionary<string, object> { { "Type", type },
			{ "Video Available", videoAvailable }  });
    }

    /// <summary>
    /// Identical in shape to LogRefillLivesInterest; only the event name differs.
    /// </summary>
    public static void LogGateUnlockInterest(string type, string videoAvailable, int goldSpent = 0)
    {
		Dictionary<string, object> MixPanelUserUpdates = new Dictionary<string, object>();
		
		if (goldSpent > 0)
		{
			TotalGoldSpent += goldSpent;
			
			Mixpanel.SetSuperProperty("Current Gold", PlayerData.gold);
			
			Mixpanel.SetSuperProperty("Total Gold Spent", TotalGoldSpent);
			
			MixPanelUserUpdates.Add("Current Gold", PlayerData.gold);
			MixPanelUserUpdates.Add("Total Gold Spent", TotalGoldSpent);
			
			Save();
		}
		
		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
		MixPanelUserUpdates.Add("Current Lives", PlayerData.Lives);
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set, MixPanelUserUpdates);
		
		Mixpanel.SendEvent("GateUnlockInterest", new Dictionary<string, object> { { "Type", type },
			{ "Video Available", videoAvailable }  });
    }

    /// <summary>
    /// Increments Level Continue Counter and may record gold spent. Unlike most methods here it
    /// sends no event, and it updates Current Lives on the profile only, not as a super property.
    /// </summary>
    public static void LogContinuePurchased(int goldSpent)
    {
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
		                           new Dictionary<string, object> {
			{ "Level Continue Counter", 1 }});

		Dictionary<string, object> MixPanelUserUpdates = new Dictionary<string, object>();

		if (goldSpent > 0)
		{
			TotalGoldSpent += goldSpent;

			Mixpanel.SetSuperProperty("Current Gold", PlayerData.gold);

			Mixpanel.SetSuperProperty("Total Gold Spent", TotalGoldSpent);

			MixPanelUserUpdates.Add("Current Gold", PlayerData.gold);
			MixPanelUserUpdates.Add("Total Gold Spent", TotalGoldSpent);

			Save();
		}

		MixPanelUserUpdates.Add("Current Lives", PlayerData.Lives);
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set, MixPanelUserUpdates);
	}

    /// <summary>
    /// Counts the purchase, records any gold spent, and sets the bought ability's level on the
    /// profile under the same SwordAbility[Name] key that LogLevelResult writes.
    /// </summary>
    public static void LogBladePurchased(SwordController.Type abilityName, int abilityLevel, int goldSpent)
    {
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
		                           new Dictionary<string, object> {
			{ "Blades Bought", 1 }});

		Dictionary<string, object> MixPanelUserUpdates = new Dictionary<string, object>();
		
		if (goldSpent > 0)
		{
			TotalGoldSpent += goldSpent;
			
			Mixpanel.SetSuperProperty("Current Gold", PlayerData.gold);
			
			Mixpanel.SetSuperProperty("Total Gold Spent", TotalGoldSpent);
			
			MixPanelUserUpdates.Add("Current Gold", PlayerData.gold);
			MixPanelUserUpdates.Add("Total Gold Spent", TotalGoldSpent);
			
			Save();
		}
		
		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
		MixPanelUserUpdates.Add("Current Lives", PlayerData.Lives);
		MixPanelUserUpdates.Add("SwordAbility[" + abilityName.ToString() + "]", abilityLevel);
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set, MixPanelUserUpdates);

		Mixpanel.SendEvent("BladePurchased", new Dictionary<string, object> { { "AbilityName",  abilityName.ToString() },
			                                                                  { "AbilityLevel", abilityLevel } });
    }

    /// <summary>
    /// Intent codes 1, 2 and 4 select a profile counter, each increased by count. Any other code
    /// adds no counter and sends ShareIntent with an empty Intent string.
    /// </summary>
    public static void LogShareIntent(string location, int intent, int count = 1)
    {
		var intentString = string.Empty;

		switch(intent)
		{
			case 1:
				intentString = "invite";
				Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
			                           new Dictionary<string, object> {
					{ "Shares Invite To Play", count }});
				break;
			case 2:
				intentString = "ask_life";

				Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
			                           new Dictionary<string, object> {
					{ "Shares Ask Life Request", count }});
				break;
			case 4:
				intentString = "ask_unlock";

				Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
			                           new Dictionary<string, object> {
					{ "Shares Ask Unlock Request", count }});
				break;
		}

		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
	    Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set,
	                               new Dictionary<string, object> {
            { "Current Lives", PlayerData.Lives } });

        Mixpanel.SendEvent("ShareIntent", new Dictionary<string, object> { { "Intent", intentString } });
    }

	/// <summary>
	/// Uses the same codes as LogShareIntent, but invite (1) has no response counter. Unknown codes
	/// send an empty Intent string.
	/// </summary>
	public static void LogShareResponded(int intent, int count = 1)
	{
		var intentString = string.Empty;

		switch(intent)
		{
			case 1:
				intentString = "invite";
				break;
			case 2:
				intentString = "ask_life";

				Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
				                           new Dictionary<string, object> {
						{ "Shares Ask Life Respond", count }});
				break;
			case 4:
				intentString = "ask_unlock";

				Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
				                           new Dictionary<string, object> {
						{ "Shares Ask Unlock Respond", count }});
				break;
		}

		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set,
		                           new Dictionary<string, object> {
		{ "Current Lives", PlayerData.Lives } });

		Mixpanel.SendEvent("ShareResponded", new Dictionary<string, object> { { "Intent", intentString } });
	}

	/// <summary>
	/// Updates only the profile; it sends no event and sets no super property.
	/// </summary>
	public static void LogLifeReceived(int count = 1)
	{
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
		                           new Dictionary<string, object> {
			{ "Shares Life Received", count }});

		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set,
		                           new Dictionary<string, object> {
			{ "Current Lives", PlayerData.Lives }});
	}

	/// <summary>
	/// Same shape as LogLifeReceived, using the unlock counter.
	/// </summary>
	public static void LogUnlockReceived(int count = 1)
	{
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
		                           new Dictionary<string, object> {
			{ "Shares Unlock Received", count }});
		
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set,
		                           new Dictionary<string, object> {
			{ "Current Lives", PlayerData.Lives }});
	}

	/// <summary>
	/// Refreshes Current Lives and sends an event with no properties.
	/// </summary>
	public static void LogShareViewNotifications()
	{
		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
        Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set,
                                   new Dictionary<string, object> {
            { "Current Lives", PlayerData.Lives } });
        
        Mixpanel.SendEvent("ShareViewNotifications");
	}

	/// <summary>
	/// Gold bookkeeping and Save run only when goldAccumulated is positive. The event always
	/// reports goldAccumulated as RewardClaimed, including 0.
	/// </summary>
	public static void LogDailyRewardClaimed(int dailyRewardDay, int goldAccumulated)
	{
		Dictionary<string, object> MixPanelUserUpdates = new Dictionary<string, object>();

		if(goldAccumulated > 0)
		{
			TotalGoldAccumulated += goldAccumulated;

			Mixpanel.SetSuperProperty("Current Gold", PlayerData.gold);
			Mixpanel.SetSuperProperty("Total Gold Accmulated", TotalGoldAccumulated);

			MixPanelUserUpdates.Add("Current Gold", PlayerData.gold);
			MixPanelUserUpdates.Add("Total Gold Accmulated", TotalGoldAccumulated);

			Save();
		}

		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
                                   new Dictionary<string, object> {{ "Daily Reward Claimed", 1 }});

		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
		MixPanelUserUpdates.Add("Current Lives", PlayerData.Lives);
        Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set, MixPanelUserUpdates);

		Mixpanel.SendEvent("DailyRewardClaimed", new Dictionary<string, object> {
			{ "RewardDay", dailyRewardDay }, { "RewardClaimed", goldAccumulated } });
	}

	/// <summary>
	/// Same pattern as LogDailyRewardClaimed, without a day number or claim counter.
	/// </summary>
	public static void LogPizzeryRewardClaimed(int goldAccumulated)
	{
		Dictionary<string, object> MixPanelUserUpdates = new Dictionary<string, object>();

		if(goldAccumulated > 0)
		{
			TotalGoldAccumulated += goldAccumulated;

			Mixpanel.SetSuperProperty("Current Gold", PlayerData.gold);
			Mixpanel.SetSuperProperty("Total Gold Accmulated", TotalGoldAccumulated);

			MixPanelUserUpdates.Add("Current Gold", PlayerData.gold);
			MixPanelUserUpdates.Add("Total Gold Accmulated", TotalGoldAccumulated);

			Save();
		}

		Mixpanel.SetSuperProperty("Current Lives", PlayerData.Lives);
		MixPanelUserUpdates.Add("Current Lives", PlayerData.Lives);
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.set, MixPanelUserUpdates);
		
		Mixpanel.SendEvent("PizzeryRewardClaimed", new Dictionary<string, object>{ { "Value", goldAccumulated } });
	}

	/// <summary>
	/// Counts every call in VideoAds: Counter regardless of finished; whether the video finished
	/// appears only in the event.
	/// </summary>
	public static void LogVideoWatched(bool finished, string type)
	{
		Mixpanel.ModifyUserProfile(Mixpanel.ProfileOperation.add,
		                           new Dictionary<string, object> { { "VideoAds: Counter", 1 } });
		
		Mixpanel.SendEvent("Video Watched", new Dictionary<string, object> { { "Finished", finished }, { "Type", type } });
}

	/// <summary>
	/// Changes only the super property. The value is not persisted, so on the next launch the
	/// static constructor sets it again from ScriptLevelUpdater.
	/// </summary>
	public static void LogAssetBundleDownloaded(int currentLevelVersion)
	{
		Mixpanel.SetSuperProperty("Asset Bundle ID", currentLevelVersion);
	}

    #region SavePersist Functions

    /// <summary>
    /// Order matters: the sync script receives the plain JSON before encryption, and the encrypted
    /// text then replaces the whole local file.
    /// </summary>
    private static void Save()
    {
        string filePath = Application.persistentDataPath + FILENAME;
		
        string stringData = GetSyncData().ToString();

        if (!PlayerData.playerIsGuest())
        {
            PlayerData.GetSyncScript().UpdateAnalytics(PlayerData.uid, stringData);
        }

        // Load decrypts with Common.Decrypt and the same second argument. If the two calls
        // disagree, existing files cannot be read back.
        stringData = Common.Encrypt(stringData, "ANALYTICS_KEY_PLACEHOLDER");
        File.WriteAllText(filePath, stringData);
    }

    /// <summary>
    /// Returns false only when the file is missing. Read, decrypt and parse failures are not caught
    /// here and propagate to the caller.
    /// </summary>
    private static bool Load()
    {
        string filePath = Application.persistentDataPath + FILENAME;
        if(!File.Exists(filePath)) 
            return false;

        string stringData = File.ReadAllText(filePath);
        stringData = Common.Decrypt(stringData, "ANALYTICS_KEY_PLACEHOLDER");
        SetData(stringData);
        return true;
    }

    /// <summary>
    /// Also used as the payload that Save sends to the sync script. Key names must match those
    /// SetData reads, including the spelling TotalGoldAccmulated.
    /// </summary>
    public static JSONClass GetSyncData()
    {
        JSONClass J = new JSONClass();
		// Storing the distinct id lets a restore reattach later events to the same Mixpanel
		// identity.
		J["DistinctId"] = Mixpanel.DistinctID;
        // Dates are stored as yyyy-MM-dd whatever the device's culture, so the time of day is
        // dropped and SetData reads them back with ParseDate. An unset connect date round-trips to
        // the date part of MinValue, which still compares equal to MinValue and is reported as
        // "Never".
        J["DateFirstUse"]          = DateFirstUse.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
		J["DateFacebookConnect"]   = DateFacebookConnect.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
		J["DateGoogleConnect"]     = DateGoogleConnect.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
		
		// SimpleJSON's AsInt and AsFloat setters store numbers, which SetData reads back with the
		// matching getters.
		J["SessionsCounter"].AsInt = SessionsCounter;

		J["StoreCumulateUSDSpent"].AsFloat = StoreCumulateUSDSpent;

		J["TotalGoldAccmulated"].AsInt = TotalGoldAccumulated;
		J["TotalGoldSpent"].AsInt = TotalGoldSpent;

        return J;
    }

    /// <summary>
    /// Applies incoming data, then saves it, which overwrites the local file and, for non-guest
    /// players, sends the data back through the sync script.
    /// </summary>
    public static void SetSyncData(string strData)
    {
        SetData(strData);
        Save();
    }

    /// <summary>
    /// Each field is replaced only when its key reads as non-null, so a partial JSON leaves the
    /// other totals as they were. RefreshSuperProperties then republishes everything.
    /// </summary>
    static void SetData(string strData)
    {
        JSONNode N = JSONNode.Parse(strData);

		// Restoring the id before RefreshSuperProperties attaches the profile updates that follow
		// to the stored identity.
		if (N["DistinctId"] != null)
			Mixpanel.DistinctID = (string)N["DistinctId"];

		if (N["DateFirstUse"] != null)
			DateFirstUse = ParseDate((string)N["DateFirstUse"]);  
		
		if (N["DateFacebookConnect"] != null)
			DateFacebookConnect = ParseDate((string)N["DateFacebookConnect"]); 
		
		if (N["DateGoogleConnect"] != null)
			DateGoogleConnect = ParseDate((string)N["DateGoogleConnect"]); 
		
		if (N["SessionsCounter"] != null)
			SessionsCounter = N["SessionsCounter"].AsInt;

		if (N["StoreCumulateUSDSpent"] != null)
			StoreCumulateUSDSpent = N["StoreCumulateUSDSpent"].AsFloat;

		if (N["TotalGoldAccmulated"] != null)
			TotalGoldAccumulated = N["TotalGoldAccmulated"].AsInt;

		if (N["TotalGoldSpent"] != null)
			TotalGoldSpent = N["TotalGoldSpent"].AsInt;
		
		RefreshSuperProperties();
    }

    /// <summary>
    /// Files saved before DATE_FORMAT hold short dates in the device's culture: those are read in it.
    /// </summary>
    static DateTime ParseDate(string date)
    {
        DateTime parsed;
        // The exact invariant parse handles files written with DATE_FORMAT. Anything else falls
        // back to DateTime.Parse in the current culture, and a string neither accepts throws
        // FormatException out of SetData.
        return DateTime.TryParseExact(date, DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed) ? parsed : DateTime.Parse(date);
    }

    #endregion SavePersist Functions
}

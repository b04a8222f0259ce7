// The menu and the map, each from where Unity starts it, and the menu's and map's rules.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test runs the app as Unity would: it seeds saved preferences, restarts the process state
/// with NewRun, loads sceneMenu and then, when the test asks for it, sceneMap. The test then drives
/// the game by tapping named objects and stepping the engine loop, and it checks scenes, dialogs,
/// sprites and PlayerData.
/// </summary>
public class MenuMapTests : GameTest
{
    #region Helpers

    /// <summary>
    /// Starts the app with these saved preferences at the menu and then, if asked, goes to the map.
    /// </summary>
    private void Start(string scene, params (string key, object value)[] prefs)
    {
        // Integer values go to SetInt. Every other value is cast to string, so passing any type
        // other than int or string throws InvalidCastException.
        foreach ((string key, object value) in prefs)
        {
            if (value is int i) PlayerPrefs.SetInt(key, i);
            else PlayerPrefs.SetString(key, (string)value);
        }
        // The preferences are written before NewRun, so the restarted app finds them as data
        // already saved on the device.
        NewRun();
        // The menu is always loaded first, even when a test wants the map, because the menu is
        // where a real start begins. One second of frames lets its startup finish.
        EngineLoop.LoadScene("sceneMenu");
        EngineLoop.Run(1);
        // The map gets its own load and one more second of frames. A test that asks for sceneMenu
        // stops after the first load.
        if (scene != "sceneMenu")
        {
            EngineLoop.LoadScene(scene);
            EngineLoop.Run(1);
        }
    }

    /// <summary>
    /// A sign-in file: user 100 with friends 101 (plays, 400 on level 2), 102, 103 (do not) and 104 (plays), and keys for
    /// level 19 from these uids.
    /// </summary>
    private void SignIn(params string[] keysFrom)
    {
        // Each uid in keysFrom becomes one request of type 5 with data "19", which the summary
        // describes as a key for level 19. With no uids the requests array is empty, so the player
        // has friends but no keys.
        string requests = string.Join(",", keysFrom.Select(k => "{ \"from\": \"" + k + "\", \"type\": 5, \"data\": \"19\" }"));
        // The file sits inside DataDir, so the base class deletes it when the test ends.
        EngineSettings.SignInFile = Path.Combine(DataDir, "signin.json");
        File.WriteAllText(EngineSettings.SignInFile, "{ \"id\": \"100\", \"name\": \"Ann Lee\", \"friends\": ["
            + "{ \"id\": \"101\", \"name\": \"Bob\", \"installed\": true, \"scores\": { \"2\": 400 } }, { \"id\": \"102\", \"name\": \"Cid\" },"
            + "{ \"id\": \"103\", \"name\": \"Dee\" }, { \"id\": \"104\", \"name\": \"Eve\", \"installed\": true } ], \"requests\": [" + requests + "] }");
    }

    /// <summary>
    /// Asserts that the object exists before clicking it. The test then fails with a clear message
    /// instead of a NullReferenceException.
    /// </summary>
    private static GameObject Tap(string name)
    {
        GameObject go = EngineLoop.Find(name);
        Assert.NotNull(go);
        go.GetComponent<tk2dUIItem>().SimulateClick();
        // One step lets the click's handlers run before the caller checks anything. Longer
        // animations still need EngineLoop.Run afterwards.
        EngineLoop.Step();
        return go;
    }

    private static void Escape()
    {
        // One step lets the key press be handled. Tests then run about a second more so the dialog
        // or bar animation can finish.
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step();
    }

    /// <summary>
    /// Single throws when there is no match or more than one, so a missing or duplicated component
    /// fails the test.
    /// </summary>
    private static T One<T>() where T : Component => EngineLoop.FindAll<T>(true).Single();

    /// <summary>
    /// Runs for that long and returns the scenes loaded meanwhile.
    /// </summary>
    private static List<string> Scenes(float seconds)
    {
        // Each pass steps one frame at 60 per second. A scene name is recorded only when it
        // differs from the last one recorded, so the list holds each change once. Its first entry
        // is the scene current after the first step.
        List<string> loaded = new List<string>();
        for (float t = 0; t < seconds; t += 1 / 60f)
        {
            EngineLoop.Step();
            if (loaded.LastOrDefault() != Application.loadedLevelName) loaded.Add(Application.loadedLevelName);
        }
        return loaded;
    }

    /// <summary>
    /// The music playing now, or null.
    /// </summary>
    private static AudioClip Music() => EngineLoop.FindAll<AudioSource>().SingleOrDefault(a => a.isPlaying)?.clip;

    /// <summary>
    /// Looks up the waypoint through the one WayPointsController in the scene.
    /// </summary>
    private static WayPointAttribs Point(int level) => One<WayPointsController>().GetWayPoint(level);

    private static tk2dSprite Sprite(Component c, string path) => c.transform.Find(path).GetComponent<tk2dSprite>();

    /// <summary>
    /// A missing child makes FindChild return null, and the test then fails with a
    /// NullReferenceException.
    /// </summary>
    private static string Text(Component c, string child) => c.transform.FindChild(child).GetComponent<EasyFontTextMesh>().Text;

    /// <summary>
    /// The leaderboard's rows, top first, as "rank name medal frame" (the player's row has a frame).
    /// </summary>
    private static List<string> Rows() => One<LeaderboardDialog>().GetComponentsInChildren<LeaderboardFriendScript>()
        .OrderBy(r => -r.transform.localPosition.y).Select(r => (Text(r, "Position") + " " + Text(r, "FriendName") + " "
        + Sprite(r, "Trophy").spriteName + " " + Sprite(r, "AvatarRamik").spriteName).Trim()).ToList();

    #endregion Helpers

    #region Menu

    [Fact]
    public void FirstStart_SetsQualityChecksTheOldSavePaysCompensationOnceAndKeepsTheController()
    {
        // With 400 set as system memory, the asserts below expect texture limit 1 and 30 frames
        // per second.
        EngineSettings.SystemMemory = 400;
        // The "compfrupdte" value of 500 is paid as gold at first start. The old "scores" entry
        // makes the ResetDataDialog appear.
        Start("sceneMenu", ("compfrupdte", 500), ("scores", "10,20"));

        Assert.Equal(1, QualitySettings.masterTextureLimit);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Same(One<ResetDataDialog>(), Dialog.GetActiveDialog());
        Assert.Equal(500, PlayerData.gold);

        // Reloading the menu must not add a second CrossSceneController or pay the compensation
        // again. The key is set to 0 after it is paid.
        EngineLoop.LoadScene("sceneMenu");
        EngineLoop.Run(0.5f);
        Assert.Single(EngineLoop.FindAll<CrossSceneController>());
        Assert.Equal(500, PlayerData.gold);
        Assert.Equal(0, PlayerPrefs.GetInt("compfrupdte", -1));
    }

    /// <summary>
    /// With nothing scored, Play goes through loading into the game at level 1 and charges one try.
    /// Once level 1 has a score, Play goes to the map and charges no try for level 2.
    /// </summary>
    [Fact]
    public void Play_ChargesATryAndOpensLevel1_OrTheMapOnceScored()
    {
        Start("sceneMenu");
        Tap("playButton");
        EngineLoop.Run(0.8f);
        Tap("playButton");
        Assert.Equal(new[] { "sceneMenu", "sceneLoading", "sceneGame" }, Scenes(0.2f));
        Assert.Equal(1, PlayerData.GetTryCharge(1));
        Assert.Equal(1, PlayerPrefs.GetInt("level", 0));

        // SetScore is called directly on PlayerData, with no preference seeded, so the menu
        // reloaded below sees level 1 as scored.
        PlayerData.SetScore(1, 100);
        EngineLoop.LoadScene("sceneMenu");
        EngineLoop.Run(0.5f);
        Tap("playButton");
        Assert.Equal(new[] { "sceneMenu", "sceneLoading", "sceneMap" }, Scenes(2));
        Assert.Equal(0, PlayerData.GetTryCharge(2));
    }

    /// <summary>
    /// The first settings tap brings the bar to State.On. Turning music and sounds off silences the
    /// music and saves both flags as 0. A second settings tap hides the bar and opens
    /// SettingsDialog, and closing that dialog brings the bar back.
    /// </summary>
    [Fact]
    public void MenuBar_ShowsTogglesMusicOpensSettingsAndReturns_ExitGoesToMenu()
    {
        Start("sceneMenu");
        ScriptMenuBar bar = One<ScriptMenuBar>();
        Tap("settingsButton");
        EngineLoop.Run(1);
        Assert.Equal(ScriptMenuBar.State.On, bar.state);

        Tap("musicButton");
        Tap("SoundsButton");
        Assert.Null(Music());
        Assert.Equal(0, PlayerPrefs.GetInt("isMusic", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("isSounds", 1));
        Tap("musicButton");

        Tap("settingsButton");
        EngineLoop.Run(1);
        Assert.Equal(ScriptMenuBar.State.Off, bar.state);
        Assert.Same(One<SettingsDialog>(), Dialog.GetActiveDialog());
        Tap("closeButton");
        EngineLoop.Run(1);
        Assert.Equal(ScriptMenuBar.State.On, bar.state);

        // A scored level 1 allows the map to start. The map's menu bar exit then leads back to
        // sceneMenu.
        PlayerData.SetScore(1, 100);
        Start("sceneMap");
        Tap("menuButton");
        EngineLoop.Run(1);
        Tap("exitButton");
        Assert.Equal("sceneMenu", Scenes(1).Last());
    }

    /// <summary>
    /// Escape closes what is on top: first a dialog, then the bar. With neither open it opens
    /// QuitDialog, and tapping quitButton there requests quit.
    /// </summary>
    [Fact]
    public void EscapeAndBackgroundTap_CloseDialogThenBarElseAskToQuit()
    {
        Start("sceneMenu");
        ScriptMenuBar bar = One<ScriptMenuBar>();
        Escape();
        EngineLoop.Run(1);
        Assert.Same(One<QuitDialog>(), Dialog.GetActiveDialog());
        Tap("background");
        EngineLoop.Run(1);
        Assert.Null(Dialog.GetActiveDialog());

        Tap("settingsButton");
        // 0.35 s stops the bar mid-animation, so the checks below cover Escape while the bar is
        // still Showing.
        EngineLoop.Run(0.35f);
        Assert.Equal(ScriptMenuBar.State.Showing, bar.state);
        Escape();
        EngineLoop.Run(1);
        Assert.Null(Dialog.GetActiveDialog());
        Escape();
        EngineLoop.Run(1);
        Assert.Equal(ScriptMenuBar.State.Off, bar.state);
        Tap("settingsButton");
        EngineLoop.Run(1);
        Tap("background");
        EngineLoop.Run(1);
        Assert.Equal(ScriptMenuBar.State.Off, bar.state);

        Escape();
        EngineLoop.Run(1);
        Escape();
        EngineLoop.Run(1);
        Assert.Null(Dialog.GetActiveDialog());
        Escape();
        EngineLoop.Run(1);
        Tap("quitButton");
        Assert.True(EngineLoop.QuitRequested);
    }

    /// <summary>
    /// Connecting takes the uid "100" from the sign-in file, hides the button and logs a
    /// "FacebookConnect" event. On the next start the button is gone and FB is already logged in.
    /// </summary>
    [Fact]
    public void FacebookConnect_SignsInAndHidesTheButtonOnLaterStarts()
    {
        SignIn();
        Start("sceneMenu");
        GameObject button = Tap("facebookButton");
        Assert.Equal("100", PlayerData.uid);
        Assert.False(button.activeSelf);
        Assert.Contains(Mixpanel.Events, e => e.Name == "FacebookConnect");

        Start("sceneMenu");
        Assert.Null(EngineLoop.Find("facebookButton"));
        Assert.True(FB.IsLoggedIn);
    }

    #endregion Menu

    #region Map

    [Fact]
    public void Map_ShowsStatesCupsModesFeatureMarksAndGateKeys()
    {
        SignIn("101");
        // Scores 300,100,300 cover levels 1 to 3. Level 4 is therefore Active and level 5
        // Inactive. Only level 1 shows its cup, and level 2 with 100 does not.
        Start("sceneMap", ("pd_scores", "300,100,300"), ("facebook_connect", 1));

        Assert.Equal(WayPointAttribs.PointState.Complete, Point(1).State);
        Assert.True(Point(1).GetCup().gameObject.activeSelf);
        Assert.False(Point(2).GetCup().gameObject.activeSelf);
        Assert.Equal(WayPointAttribs.PointState.Active, Point(4).State);
        Assert.Equal(WayPointAttribs.PointState.Inactive, Point(5).State);
        Assert.Same(SceneParts.Get<Material[]>(Point(4), "materials")[7], Point(4).transform.FindChild("Krabica").renderer.sharedMaterial);
        Assert.Equal("no level", Sprite(Point(1), "PointInactive").spriteName);
        Assert.Equal("no level_bladepoint", Sprite(Point(5), "PointInactive").spriteName);

        // The gate at level 19 shows the photo of friend 101, who sent the one key. The second key
        // icon stays off.
        WayPointAttribs gate = Point(19);
        Assert.Equal("avatar_101", Sprite(gate, "Lock/Gate/Photo0").spriteName);
        Assert.True(Sprite(gate, "Lock/Gate/Photo0").gameObject.activeSelf);
        Assert.Equal("gate_key_off", SceneParts.Get<tk2dSprite[]>(gate, "keyIcons")[1].spriteName);
    }

    [Fact]
    public void MapAfterNext_OpensTheWonLevelGrowsItsCupAndMovesTheMarkerToTheNextLevelsGate()
    {
        // "level" 18 and "next" 1 ask the map to play the advance after level 18 was won.
        Start("sceneMenu", ("pd_scores", string.Join(",", Enumerable.Repeat(300, 18))), ("level", 18), ("next", 1));
        EngineLoop.LoadScene("sceneMap");
        EngineLoop.Run(0.3f);
        Transform marker = SceneParts.Get<Transform>(One<MapController>(), "playerMarker");
        WayPointAttribs won = Point(18);
        Assert.Equal(won.PlayerPosition.transform.position, marker.position);
        // At 0.3 s the marker is still on level 18 and the cup still has zero scale. A tap on the
        // waypoint opens no dialog during the advance.
        Assert.Equal(Vector3.zero, won.GetCup().transform.localScale);
        Tap("WayPoint18");
        Assert.Null(Dialog.GetActiveDialog());

        // After 5 s the marker stands at level 19's gate, the cup is full size, the flag particles
        // play and "next" is cleared to 0.
        EngineLoop.Run(5);
        Assert.Equal(Point(19).GatePlayerPosition.transform.position, marker.position);
        Assert.Equal(Vector3.one, won.GetCup().transform.localScale);
        Assert.True(SceneParts.Get<ParticleSystem>(won, "FlagParticles").isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("next", 1));
    }

    /// <summary>
    /// Tapping a reachable waypoint opens PlayDialog. Its play button loads that level through
    /// sceneLoading and charges one try for it.
    /// </summary>
    [Fact]
    public void PlayFromMap_OpensThePlayDialogAndThatLevel()
    {
        Start("sceneMap", ("pd_scores", "300,100"));
        Tap("WayPoint2");
        EngineLoop.Run(1);
        Assert.Same(One<PlayDialog>(), Dialog.GetActiveDialog());
        Tap("playButton");
        Assert.Equal(new[] { "sceneMap", "sceneLoading", "sceneGame" }, Scenes(2));
        Assert.Equal(2, PlayerPrefs.GetInt("level", 0));
        Assert.Equal(1, PlayerData.GetTryCharge(2));
    }

    [Fact]
    public void Gate_IsPaidWithGoldLessAFriendKeyAndOpens()
    {
        // One key, from 101, with 18 levels scored, so the gate at 19 is next.
        SignIn("101");
        Start("sceneMap", ("pd_scores", string.Join(",", Enumerable.Repeat(300, 18))), ("pd_gold", 3000), ("facebook_connect", 1));
        // The second tap pays. With one key the price is 1999 - 666 = 1333, so 3000 gold leaves
        // 1667. The gate counts as open only after its 4 s opening.
        Tap("Gate");
        Tap("Gate");
        Assert.Equal(3000 - 1333, PlayerData.gold);
        Assert.False(Point(19).IsOpen());
        EngineLoop.Run(4);
        Assert.True(Point(19).IsOpen());
        Assert.False(Point(19).transform.Find("Lock/Close").gameObject.activeSelf);
    }

    /// <summary>
    /// Without sign-in the list holds Paolo and the player, ranked by cups. Country 2 is locked, so
    /// clicking it leaves the list as it is. Clicking country 1 refills it with the same rows and
    /// the title key DialogLeaderboards.Title1.
    /// </summary>
    [Fact]
    public void Leaderboards_ListByCupsWithMedalsAndRefillForAChosenCountry()
    {
        Start("sceneMap", ("pd_scores", "300,100,300"));
        Tap("leaderboardButton");
        EngineLoop.Run(1);
        Assert.Same(One<LeaderboardDialog>(), Dialog.GetActiveDialog());
        Assert.Equal(new[] { "1 Paolo medal_g", "2 You medal_s map_border1" }, Rows());

        LeaderboardCountrySetter[] countries = EngineLoop.FindAll<LeaderboardCountrySetter>().OrderBy(c => c.Index).ToArray();
        Assert.True(countries[2].IsLocked());
        countries[2].Button.SimulateClick();
        countries[1].Button.SimulateClick();
        EngineLoop.Run(1.5f);
        Assert.Equal("DialogLeaderboards.Title1", SceneParts.Get<SmartLocalization.Editor.LocalizedTextMesh>(One<LeaderboardDialog>(), "TitleBottom").LocalizedKey);
        Assert.Equal(new[] { "1 Paolo medal_g", "2 You medal_s map_border1" }, Rows());
    }

    /// <summary>
    /// Only friends without "installed" (102 and 103) are listed, all ticked. The second entry sits
    /// at x 314. Accept sends one request to both, and the dialog then closes.
    /// </summary>
    [Fact]
    public void Invite_ListsFriendsNotPlayingAllTickedAndSendsThem()
    {
        SignIn();
        Start("sceneMap", ("pd_scores", "300"), ("facebook_connect", 1));
        Tap("inviteButton");
        EngineLoop.Run(1);
        RequestData[] entries = One<InviteDialog>().ScrollableArea.GetComponentsInChildren<RequestData>();
        Assert.Equal(new[] { "102", "103" }, entries.Select(e => e.FriendUID));
        Assert.All(entries, e => Assert.True(e.GetComponent<tk2dUIToggleControl>().IsOn));
        Assert.Equal(new Vector3(314, 0, 0), entries[1].transform.localPosition);

        Tap("acceptButton");
        Assert.Equal(new[] { "102", "103" }, FB.SentRequests.Last().To);
        EngineLoop.Run(1);
        Assert.Null(Dialog.GetActiveDialog());
    }

    /// <summary>
    /// With sign-in the player's row uses the name from the file, and Bob joins the list from his
    /// score in that file.
    /// </summary>
    [Fact]
    public void Leaderboard_ListsFriendsByTheirScoresFromTheSignIn()
    {
        SignIn();
        Start("sceneMap", ("pd_scores", "300,100,300"), ("facebook_connect", 1));
        Tap("leaderboardButton");
        Assert.Equal(new[] { "1 Paolo medal_g", "2 Ann Lee medal_s map_border1", "3 Bob medal_b" }, Rows());
    }

    #endregion Map

    #region Rules

    /// <summary>
    /// keys picks that many uids from the list, so 0 sends no requests. With 5000 gold the price
    /// stays at the full 1999.
    /// </summary>
    [Theory]
    [InlineData(0, 5000, 1999)]
    public void UnlockPrice_Is1999Less666PerKey(int keys, int gold, int price)
    {
        SignIn(new[] { "101", "1", "998" }.Take(keys).ToArray());
        Start("sceneMap", ("pd_gold", gold), ("facebook_connect", 1));
        Assert.Equal(price, Point(19).getUnlockPrice());
    }

    /// <summary>
    /// 500 gold is short of the price, so level 19 asks gold + 10 = 510. That price holds even
    /// after 5000 more gold is added.
    /// </summary>
    [Fact]
    public void UnlockPrice_OnLevel19_ShortOfGold_IsGoldPlus10AndKept()
    {
        Start("sceneMap", ("pd_gold", 500));
        WayPointAttribs gate = Point(19);
        Assert.Equal(510, gate.getUnlockPrice());
        PlayerData.AddMoney(5000);
        Assert.Equal(510, gate.getUnlockPrice());
    }

    [Theory]
    [InlineData("300,300,300,300,300,300,300,300,300,300,300,300,300,300,300,300,300,100", "You,Paolo,Giulia,Marco")]
    public void Leaderboard_SortsByCups_OverallAndInACountry(string scores, string order)
    {
        // The score string gives 17 levels of 300 and level 18 with 100, after which the player
        // ranks first in the first two lists.
        Start("sceneMap", ("pd_scores", scores));
        Tap("leaderboardButton");
        List<string> lists = EngineLoop.FindAll<LeaderboardCountrySetter>().OrderBy(c => c.Index).Take(3)
            .Select(c => string.Join(",", c.PlayersList.Select(f => f.Name))).ToList();
        // The Usa's one level shipped (19) is not played yet: its cup is Paolo's, the player is last.
        Assert.Equal(new[] { order, order, "Paolo,Giulia,Marco,You" }, lists);
    }

    /// <summary>
    /// A saved "en" wins over a German system. With nothing saved, German, being supported, loads
    /// "de". French, unsupported here, falls back to "en".
    /// </summary>
    [Theory]
    [InlineData("en", "German", "en")]
    [InlineData("", "German", "de")]
    [InlineData("", "French", "en")]
    public void Language_IsSavedChoiceElseSupportedSystemLanguageElseEnglish(string saved, string system, string loaded)
    {
        EngineSettings.SystemLanguage = system;
        Start("sceneMenu", ("user_lang", saved));
        Assert.Equal(loaded, LanguageManager.Instance.LoadedLanguage);
    }

    #endregion Rules
}

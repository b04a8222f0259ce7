// Services and shared parts: run from where the program starts them, read from the game's state.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using SmartLocalization;
using SmartLocalization.Editor;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests that drive the engine frame by frame through its scenes and check the services the game
/// starts, reading results from preferences, player data, Mixpanel records, device stubs and scene
/// objects.
/// </summary>
public class ServicesTests : GameTest
{
    /// <summary>
    /// Steps one frame at a time until the condition holds, with a budget of seconds times 60
    /// frames, so the default 20 allows 1200 steps. The final assertion fails the test if the
    /// condition is still false when the budget runs out, and a zero duration only checks it once.
    /// </summary>
    static void RunUntil(Func<bool> done, float seconds = 20)
    {
        for (int frames = (int)(seconds * 60); frames > 0 && !done(); frames--) EngineLoop.Step();
        Assert.True(done());
    }

    static void StartMenu()
    {
        // The menu scene is where the services under test are started, so each test loads it and
        // runs the loop briefly before inspecting state.
        EngineLoop.LoadScene("sceneMenu");
        EngineLoop.Run(1);
    }

    static void Tap(string name)
    {
        // Steps one frame after the simulated click so its effects are visible to the next
        // assertion.
        EngineLoop.Find(name).GetComponent<tk2dUIItem>().SimulateClick();
        EngineLoop.Step();
    }

    static string[] Events() => Mixpanel.Events.Select(e => e.Name).ToArray();

    static AudioSource Music() => EngineLoop.Find("AudioObject").GetComponent<AudioSource>();

    static void PlayLevel(int level)
    {
        // The preference is written before the scene loads, so the game scene sees the chosen
        // level when it starts.
        PlayerPrefs.SetInt("level", level);
        EngineLoop.LoadScene("sceneGame");
        EngineLoop.Step();
    }

    [Fact]
    public void LevelUpdate_BundleFromServerReplacesBuiltInLevelAndSnapsScoresToItsTargets()
    {
        // Scores are seeded before the menu starts so the update's effect on them can be seen:
        // level 1 keeps 120 and level 2's 170 is expected to drop to 150, giving 3 and 2 stars.
        PlayerData.SetScore(1, 120);
        PlayerData.SetScore(2, 170);

        StartMenu();
        RunUntil(() => ScriptLevelUpdater.isFinished);

        // Zero is the default when the key is missing, so 2 proves the update stored its version.
        Assert.Equal(2, PlayerPrefs.GetInt(ScriptLevelUpdater.ID_VER, 0));
        Assert.Equal(new[] { 120, 150 }, PlayerData.scores);
        Assert.Equal(new[] { 3, 2 }, PlayerData.dbStars);
        PlayLevel(2);
        Assert.Equal(24, EngineLoop.FindAll<ScriptCountbar>().Single().LevelCount);
    }

    /// <summary>A server folder whose level update names this bundle, which holds level 2 when given.</summary>
    void UpdateServer(string bundle, string level2 = null)
    {
        // Points the server setting at a folder under DataDir and writes script.php as JSON whose
        // "data" field names the bundle under the levels folder.
        EngineSettings.Server = Path.Combine(DataDir, "server");
        string pns = Path.Combine(EngineSettings.Server, "pns");
        Directory.CreateDirectory(Path.Combine(pns, "levels"));
        File.WriteAllText(Path.Combine(pns, "script.php"), "{\"data\":\"http://levels.example/pns/levels/" + bundle + "\"}");
        // With no level text the bundle file is never created, so the named download cannot be
        // found.
        if (level2 == null) return;
        // The archive holds one "level-2.json" entry; the using blocks close the writer and
        // archive so the zip is complete on disk before the menu starts.
        using (ZipArchive zip = ZipFile.Open(Path.Combine(pns, "levels", bundle), ZipArchiveMode.Create))
        using (StreamWriter entry = new StreamWriter(zip.CreateEntry("level-2.json").Open()))
            entry.Write(level2);
    }

    [Fact]
    public void LevelUpdate_AFailedBundleDownloadKeepsTheOldVersion()
    {
        // The bundle is named but never written, so the download fails and the version stays at
        // the default 0.
        UpdateServer("3.zip");
        StartMenu();
        RunUntil(() => ScriptLevelUpdater.isFinished);
        Assert.Equal(0, PlayerPrefs.GetInt(ScriptLevelUpdater.ID_VER, 0));
    }

    [Fact]
    public void LevelUpdate_ALevelWithNoWavesStartsAndThrowsNothing()
    {
        // A level 2 with an empty waves array and an itemsCount of 24.
        UpdateServer("5.zip", "{\"name\":\"level-2\",\"components\":[{\"type\":\"LevelController\",\"enviroment\":\"Italy\",\"levelMode\":\"Count\"," +
            "\"scoreTarget1\":100,\"scoreTarget2\":150,\"scoreTarget3\":200,\"waves\":[],\"itemsCount\":24,\"scoreTarget\":100}]}");
        PlayerData.SetScore(1, 120);
        StartMenu();
        RunUntil(() => ScriptLevelUpdater.isFinished);

        // Formations with nothing to throw must still let the frame end.
        Thread play = new Thread(() => { PlayLevel(2); EngineLoop.Run(5); }) { IsBackground = true };
        // The level runs on a background thread so a hang inside it cannot block the test: Join
        // waits up to 20000 ms and returns false if the thread is still running, failing the
        // assertion.
        play.Start();
        Assert.True(play.Join(20000));
        Assert.Equal(24, EngineLoop.FindAll<ScriptCountbar>().Single().LevelCount);
        // With no waves there is nothing to throw, so no items are active.
        Assert.Empty(LevelController.ActiveItems);
    }

    [Fact]
    public void LocalPrices_ComeFromTheServerAtMenuStart()
    {
        // A device whose decimal separator is a comma.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // Under de-DE a culture-dependent parse would misread the price text, so the exact 4.99
        // shows the price does not depend on the device's separator.
        StartMenu();
        RunUntil(() => ScriptPriceUpdater.isInitialised);

        float price;
        Assert.True(ScriptPriceUpdater.TryGetValue("gold_medium", out price));
        Assert.Equal(4.99f, price);
        // A product the price data does not list makes TryGetValue return false.
        Assert.False(ScriptPriceUpdater.TryGetValue("gold_huge", out price));
    }

    [Fact]
    public void Analytics_EventsAndProfileReachMixpanel_TotalsAreSyncedSavedEncryptedAndRestored()
    {
        string signIn = Path.Combine(DataDir, "signin.json");
        File.WriteAllText(signIn, "{ \"id\": \"100\", \"name\": \"Ann Smith\", \"friends\": [], \"requests\": [] }");
        EngineSettings.SignInFile = signIn;
        // Binding to port 0 lets the system pick a free port; the listener is stopped right after
        // so the HttpListener below can take that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        EngineSettings.Server = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        // A concurrent queue because requests are recorded on the listener's task and read on the
        // test thread.
        ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
        using (HttpListener server = new HttpListener())
        {
            server.Prefixes.Add(EngineSettings.Server + "/");
            server.Start();
            // Records each request's URL-decoded path and query, then answers 404, so the game's
            // server calls fail while the test still sees what was sent.
            Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext context = await server.GetContextAsync();
                    requests.Enqueue(WebUtility.UrlDecode(context.Request.Url.PathAndQuery));
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                }
            });

            StartMenu();
            // On a first start the opening and install events come first, in that order.
            Assert.Equal(new[] { "GameOpened", "Install" }, Events().Take(2));
            Tap("facebookButton");

            Assert.Contains("FacebookConnect", Events());
            Assert.Equal("Ann Smith", Mixpanel.Profile["$name"]);
            Assert.NotEqual("Never", Mixpanel.SuperProperties["Facebook Connect"]);
            // Polls for up to 5000 ms for a sync request for uid 100 whose data carries a
            // SessionsCounter of "1"; decoding at enqueue lets the JSON text be matched directly.
            Assert.True(SpinWait.SpinUntil(() => requests.Any(r => r.StartsWith("/pns/sync.php?uid=100&data=") && r.Contains("\"SessionsCounter\":\"1\"")), 5000));
        }
        // The saved analytics file must not contain the plain key name, which the totals would
        // show if they were written unencrypted.
        Assert.DoesNotContain("SessionsCounter", File.ReadAllText(Path.Combine(DataDir, "analytics.data")));

        // NewRun followed by a menu start acts as a second launch: no Install event, a session
        // count of 2, and the Facebook connection kept.
        NewRun();
        StartMenu();
        Assert.Equal("GameOpened", Events()[0]);
        Assert.DoesNotContain("Install", Events());
        Assert.Equal(2, Mixpanel.SuperProperties["Sessions Counter"]);
        Assert.NotEqual("Never", Mixpanel.SuperProperties["Facebook Connect"]);
    }

    [Fact]
    public void Analytics_DatesSavedInOneLanguageAreRestoredInAnother()
    {
        // th-TH formats dates in the Thai Buddhist calendar, 543 years ahead of the Gregorian one,
        // so a date saved with culture formatting would be restored with the wrong year under
        // en-US.
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        StartMenu();
        NewRun();
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        StartMenu();
        Assert.Equal(DateTime.Today.ToString("s"), Mixpanel.SuperProperties["First Use"]);
        Assert.Equal(2, Mixpanel.SuperProperties["Sessions Counter"]);
    }

    [Fact]
    public void Background_SchedulesComeBackAndLivesNotifications_ReturnClearsThem()
    {
        // Emptying every life makes the lives notification necessary when the game goes to the
        // background.
        for (int i = 0; i < PlayerData.MAX_LIVES; i++) PlayerData.RemoveLife(1);
        StartMenu();

        EngineLoop.SendApplicationPause(true);
        Assert.Equal(2, AndroidDevice.Notifications.Count);
        // 172800 s is 48 hours.
        Assert.StartsWith("2 in 172800 s", AndroidDevice.Notifications[0]);
        // The delay is the third space-separated word, so "1 in 9000 s" gives 9000; the range
        // below allows up to 60 s already spent on the refill.
        int refill = int.Parse(AndroidDevice.Notifications[1].Split(' ')[2]);
        Assert.StartsWith("1 in ", AndroidDevice.Notifications[1]);
        Assert.InRange(refill, PlayerData.MAX_LIVES * PlayerData.LIFE_REFILL_SECONDS - 60, PlayerData.MAX_LIVES * PlayerData.LIFE_REFILL_SECONDS);
        Assert.Equal("ToBackground", Mixpanel.Events.Last(e => e.Name == "GameQuit").Properties["CloseType"]);

        // Resuming clears the scheduled notifications and logs the open as coming from the
        // background.
        EngineLoop.SendApplicationPause(false);
        Assert.Empty(AndroidDevice.Notifications);
        Assert.Equal("FromBackground", Mixpanel.Events.Last().Properties["OpenType"]);
    }

    [Fact]
    public void Achievements_UnlockOnConnect_IncrementAtLevelEnd()
    {
        string signIn = Path.Combine(DataDir, "signin.json");
        File.WriteAllText(signIn, "{ \"id\": \"100\", \"name\": \"Ann\", \"friends\": [], \"requests\": [] }");
        EngineSettings.SignInFile = signIn;
        StartMenu();
        Tap("facebookButton");
        Assert.Contains(Achievement.ID_SPL_FACEBOOKCONNECT, GooglePlayGames.PlayGamesPlatform.Instance.Unlocked);

        // Level 2 throws a bomb early; a swipe across it ends the level.
        PlayerData.SetScore(1, 120);
        PlayLevel(2);
        ScriptModel bomb = null;
        // The assignment inside the lambda keeps the found bomb for the swipe below; only bombs
        // above y = -300 are taken.
        RunUntil(() => (bomb = LevelController.ActiveItems.FirstOrDefault(m => m != null && m.isBomb && m.transform.position.y > -300)) != null);
        // Adding 640,360 is the test's mapping from the bomb's world position to a screen
        // position.
        Vector3 screen = bomb.transform.position + new Vector3(640, 360, 0);
        // The pointer is pressed 100 units left of the bomb, dragged 100 units right of it with a
        // step after each move, then released, making one swipe across it.
        Input.SetMouse(screen - new Vector3(100, 0, 0), true);
        EngineLoop.Step();
        Input.SetMouse(screen + new Vector3(100, 0, 0), true);
        EngineLoop.Step();
        Input.SetMouse(screen, false);
        RunUntil(() => GooglePlayGames.PlayGamesPlatform.Instance.Steps.GetValueOrDefault("ACHIEVEMENT_ID_RESIST_MASTER") == 1);
    }

    [Fact]
    public void LocalizedTexts_LanguageChosenInSettingsShowsInTheLevel()
    {
        StartMenu();
        ScriptMenuBar menuBar = EngineLoop.FindAll<ScriptMenuBar>(true).Single();
        menuBar.Show();
        EngineLoop.Run(1);
        // SendMessage invokes the named method on the object's components, reaching the dialog the
        // same way a button would.
        menuBar.gameObject.SendMessage("ShowSettings");
        EngineLoop.Run(1);
        EngineLoop.Find("DialogSettings").SendMessage("ChangeLanguage", "de");
        EngineLoop.Find("SceneMenuController").SendMessage("Play");

        // Yields the first popup's localized text, or null while no popup exists.
        Func<string> popupText = () => EngineLoop.FindAll<PopupDialog>().Select(p => p.GetComponentInChildren<LocalizedTextMesh>().Text).FirstOrDefault();
        RunUntil(() => !string.IsNullOrEmpty(popupText()));
        Assert.Equal("Wische über das Obst, um es zu schneiden!", popupText());
        Assert.Equal("de", PlayerPrefs.GetString("user_lang", ""));
    }

    [Fact]
    public void Audio_MusicCrossFadesBetweenScenesAndStops_SoundsOnlyWhenOn()
    {
        PlayerData.SetScore(1, 120);
        StartMenu();
        EngineLoop.Run(2);
        AudioClip menuMusic = Music().clip;
        Assert.True(Music().isPlaying && menuMusic != null && Music().volume == 1f);

        EngineLoop.Find("SceneMenuController").SendMessage("Play");
        RunUntil(() => Application.loadedLevelName == "sceneMap");
        // One run after the map loads catches the cross-fade midway: the menu clip is still
        // playing at partial volume.
        EngineLoop.Run(1);
        Assert.Same(menuMusic, Music().clip);
        Assert.InRange(Music().volume, 0.1f, 0.9f);
        // After four more the fade has finished and the map's own clip plays at full volume.
        EngineLoop.Run(4);
        Assert.NotSame(menuMusic, Music().clip);
        Assert.Equal(1f, Music().volume);

        ScriptMenuBar menuBar = EngineLoop.FindAll<ScriptMenuBar>(true).Single();
        menuBar.Show();
        EngineLoop.Run(1);
        // Opening the menu bar plays one sound; with sounds switched off, closing it must not add
        // a second.
        Assert.Single(AudioSource.ClipsPlayedAtPoint);
        Tap("musicButton");
        Tap("SoundsButton");
        Assert.False(Music().isPlaying);
        menuBar.Close();
        EngineLoop.Run(1);
        Assert.Single(AudioSource.ClipsPlayedAtPoint);
        Assert.Equal(0, PlayerPrefs.GetInt("isMusic", 1));
    }

    [Fact]
    public void Audio_MusicSwitchedOffDuringTheMapsCrossFadeStaysOff()
    {
        PlayerData.SetScore(1, 120);
        StartMenu();
        EngineLoop.Find("SceneMenuController").SendMessage("Play");
        RunUntil(() => Application.loadedLevelName == "sceneMap");
        // Music is switched off while the map's cross-fade is still running.
        EngineLoop.Run(0.5f);

        EngineLoop.FindAll<ScriptMenuBar>(true).Single().Show();
        EngineLoop.Run(1);
        Tap("musicButton");
        // Running past the end of the fade checks that finishing it does not restart the music.
        EngineLoop.Run(4);
        Assert.False(Music().isPlaying);
    }

    [Fact]
    public void PizzaMenu_UnlockedByCurrentLevel_NewPizzaAtItsLevel()
    {
        // Scores on levels 1 to 4 leave one pizza unlocked; the next one is reported as new at
        // level 5 only.
        for (int level = 1; level <= 4; level++) PlayerData.SetScore(level, 100);

        Assert.Equal(1, PizzaMenuController.GetUnlockedCount());
        Assert.True(PizzaMenuController.IsNewPizzaUnlocked(5));
        Assert.False(PizzaMenuController.IsNewPizzaUnlocked(6));
        Assert.Equal("La Napoletana", PizzaMenuController.GetNewUnlockedPizza().name);
    }

    [Fact]
    public void SharedRules_Md5StarsAndTime()
    {
        // "1:05" shows that 65.4 s loses its fraction and the seconds are padded to two digits.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Common.CalculateMd5Hash("abc"));
        Assert.Equal(2, Common.getStars(2, 199));
        Assert.Equal("1:05", Common.SecondsToTime(65.4f));
    }

    [Fact]
    public void Rule_LivesRefillOneAtATimeAfterTheWait()
    {
        PlayerData.RemoveLife(1);
        PlayerData.RemoveLife(1);
        // Two removals take 2 lives; the wait to full covers two refills, with 5 s of slack.
        Assert.Equal(3, PlayerData.Lives);
        Assert.InRange(PlayerData.GetTotalSecondsToFullLives(), 2 * PlayerData.LIFE_REFILL_SECONDS - 5, 2 * PlayerData.LIFE_REFILL_SECONDS);

        // A refill time set one interval plus 10 s in the past makes the next run credit one life:
        // 4 lives, and 2R - (R + 10) = R - 10 seconds to full, inside the range below.
        long earlier = DateTime.UtcNow.AddSeconds(-PlayerData.LIFE_REFILL_SECONDS - 10).Ticks;
        PlayerPrefs.SetString("pd_lifeTime", earlier.ToString());
        NewRun();
        Assert.Equal(4, PlayerData.Lives);
        Assert.InRange(PlayerData.GetTotalSecondsToFullLives(), PlayerData.LIFE_REFILL_SECONDS - 15, PlayerData.LIFE_REFILL_SECONDS - 5);
        // Removing MAX_LIVES lives ends at 0.
        for (int i = 0; i < PlayerData.MAX_LIVES; i++) PlayerData.RemoveLife(1);
        Assert.Equal(0, PlayerData.Lives);
    }

    [Fact]
    public void Rule_LocalizedTextsFollowTheLanguage_ScaleDownFitsTheWidthFromTheDefaultSize()
    {
        GameObject label = new GameObject("label");
        EasyFontTextMesh mesh = label.AddComponent<EasyFontTextMesh>();
        mesh.Size = 20;
        LocalizedTextMesh text = label.AddComponent<LocalizedTextMesh>();
        // SceneParts.Set writes the component's field by name; the label shrinks to fit a width of
        // 130, starting from size 20.
        SceneParts.Set(text, "localizedKey", "Game.FinalText.YouFailed");
        SceneParts.Set(text, "formatting", LocalizedTextMesh.Formatting.ScaleDown);
        SceneParts.Set(text, "size", new Vector2(130, 0));
        GameObject uiLabel = new GameObject("uiLabel");
        UnityEngine.UI.Text uiText = uiLabel.AddComponent<UnityEngine.UI.Text>();
        SceneParts.Set(uiLabel.AddComponent<LocalizedText>(), "localizedKey", "Game.LevelCompleted");
        EngineLoop.Step();

        Assert.Equal("You failed!", mesh.Text);
        Assert.Equal("Level completed!", uiText.text);
        Assert.Equal(20f, mesh.Size);
        LanguageManager.Instance.ChangeLanguage("de");
        Assert.Equal("Nicht geschafft!", mesh.Text);
        Assert.Equal("Level geschafft!", uiText.text);
        // The longer German text is scaled down until its estimated width is 130 to three decimal
        // places.
        Assert.Equal(130f, mesh.GetEstimatedMeshBoundsForString(mesh.Text).size.x, 3);
        LanguageManager.Instance.ChangeLanguage("en");
        // Switching back to English restores the default size instead of keeping the shrunk one.
        Assert.Equal(20f, mesh.Size);
    }

    [Fact]
    public void Rule_EncryptDecryptRoundTrip()
    {
        // Non-ASCII letters and 300 extra characters check that multi-byte text and longer input
        // survive the round trip.
        string data = "{\"DistinctId\":\"äöü " + new string('x', 300) + "\"}";
        string secret = Common.Encrypt(data, "key");

        Assert.DoesNotContain("DistinctId", secret);
        Assert.Equal(data, Common.Decrypt(secret, "key"));
        // A different key must give a different result.
        Assert.NotEqual(secret, Common.Encrypt(data, "other key"));
    }

    [Fact]
    public void Rule_MaskCountsAndIndexesItsBits()
    {
        // Level 2's ingredients: tomato, mozzarella, basil.
        int mask = (int)(FormationItem.ItemType.Paradajka | FormationItem.ItemType.Mozzarella | FormationItem.ItemType.Bazalka);

        Assert.Equal(3, Common.getCheckedCount(mask));
        // Ranks 0 to 2 give the indexes of the set bits, 7, 8 and 9; rank 3 goes past the set bits
        // and gives -1.
        Assert.Equal(new[] { 7, 8, 9, -1 }, Enumerable.Range(0, 4).Select(rank => Common.getIndexFromMask(mask, rank)));
        Assert.Equal(0, Common.getCheckedCount(0));
        // -1 has all 32 bits set.
        Assert.Equal(32, Common.getCheckedCount(-1));
    }
}

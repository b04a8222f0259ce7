// The game scene through the scene the host builds: a level started by loading sceneGame,
// swipes fed as mouse input frame by frame, buttons clicked, the app paused; results read from the game.
using System;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization.Editor;
using UnityEngine;
using Xunit;
using static SceneParts;

/// <summary>
/// Each test drives the scene step by step through EngineLoop and Input and reads the outcome from
/// the game's singletons, PlayerData and the scene objects; tests that start a level first call
/// Progress and then Play.
/// </summary>
public class GameSceneTests : GameTest
{
    // ---- helpers ----

    /// <summary>Levels done with these scores, then gold and lives.</summary>
    private static void Progress(int gold, int lives, params int[] scores)
    {
        // SetScore takes 1-based level numbers, so scores[0] becomes level 1's score. Elsewhere
        // PlayerData.scores is read 0-based: scores[2] is level 3.
        for (int i = 0; i < scores.Length; i++)
        {
            PlayerData.SetScore(i + 1, scores[i]);
        }
        PlayerData.gold = gold;
        PlayerData.lives = lives;
        // Saved last, so the game reads this gold, these lives and these scores when the scene
        // loads.
        PlayerData.Save();
    }

    /// <summary>Opens a level as the play dialog does: PlayerPrefs "level", then the game scene.</summary>
    private static GameController Play(int level)
    {
        // Set before LoadScene because the scene reads the level number as it starts.
        PlayerPrefs.SetInt("level", level);
        EngineLoop.LoadScene("sceneGame");
        // One step lets the new scene's objects exist before GameController is looked up.
        EngineLoop.Step();
        return UnityEngine.Object.FindObjectOfType<GameController>();
    }

    private static LevelController Level => LevelController.SINGLETON;

    private static bool RunUntil(Func<bool> done, float seconds)
    {
        // The budget is 60 steps for each second asked, e.g. 2 s gives 120 steps. The loop stops
        // early as soon as done holds. Passing a lambda that returns false runs the whole budget,
        // which is how the tests let time pass.
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            EngineLoop.Step();
        }
        // The condition is checked once more, so the result reflects the state after the last
        // step.
        return done();
    }

    /// <summary>
    /// Both parts are needed: a dialog can be active while it is still animating in or out.
    /// </summary>
    private static bool IsOn(Dialog dialog) => dialog.gameObject.activeSelf && dialog.CurrentState == Dialog.State.On;

    private static void Click(Component button) => button.GetComponent<tk2dUIItem>().SimulateClick();

    /// <summary>
    /// Turns a world position into mouse coordinates. The camera is 1280×720 and centred on the
    /// origin, so adding half of each size moves the origin to the bottom-left corner, e.g. world
    /// (0, 0) becomes (640, 360).
    /// </summary>
    private static Vector3 ScreenOf(Component c) => c.transform.position + new Vector3(640, 360, 0);

    private static bool OnScreen(Component c)
    {
        Vector3 p = ScreenOf(c);
        // The screen less a 40 px margin at the sides and 60 px at the top and bottom, so a swipe
        // through the point stays on screen.
        return p.x > 40 && p.x < 1240 && p.y > 60 && p.y < 680;
    }

    /// <summary>A mouse drag over frames, as a finger or mouse makes it.</summary>
    private static void Swipe(Vector3 from, Vector3 to)
    {
        // One step with the button down at the start, ten interpolated steps, then release at the
        // end: 12 steps in all. Positions go from 1/10 to the full way, so no two steps repeat a
        // point.
        Input.SetMouse(from, true);
        EngineLoop.Step();
        for (int i = 1; i <= 10; i++)
        {
            Input.SetMouse(Vector3.Lerp(from, to, i / 10f), true);
            EngineLoop.Step();
        }
        Input.SetMouse(to, false);
        EngineLoop.Step();
    }

    /// <summary>Swipes through where the item is halfway through the swipe, vertically or across, keeping
    /// 150 px from the items to avoid.</summary>
    private static bool SwipeThrough(ScriptModel item, IEnumerable<ScriptModel> avoid, float length = 250)
    {
        // Aims 0.1 s ahead along the item's velocity, so the item is near the aim point while the
        // swipe is under way.
        Vector3 p = ScreenOf(item) + item.rigidbody.velocity * 0.1f;
        // The directions are tried in order: vertical, horizontal, then the two diagonals. The
        // first one whose segment keeps every avoided item more than 150 px away is used; the
        // diagonals are about unit length.
        foreach (Vector3 d in new[] { Vector3.up, Vector3.right, new Vector3(0.7f, 0.7f), new Vector3(0.7f, -0.7f) })
        {
            // length is half the swipe, so the default gives a 500 px stroke centred on the aim
            // point.
            Vector3 a = p - d * length, b = p + d * length;
            // Null entries in avoid are skipped, because ActiveItems can hold destroyed items.
            if (avoid.All(m => m == null || Distance(ScreenOf(m), a, b) > 150))
            {
                Swipe(a, b);
                return true;
            }
        }
        // No direction cleared the avoided items, so no input was sent.
        return false;
    }

    /// <summary>
    /// Distance from p to the segment a–b. p is projected onto the line and the position is clamped
    /// to the ends. For example, p (0, 10), a (-5, 0) and b (5, 0) give t = 50/100 = 0.5, the
    /// closest point is (0, 0) and the distance is 10.
    /// </summary>
    private static float Distance(Vector3 p, Vector3 a, Vector3 b)
    {
        Vector3 ab = b - a;
        float t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / Vector3.Dot(ab, ab));
        return (a + ab * t - p).magnitude;
    }

    /// <summary>Slices flying ingredients one by one (never bombs or fruit) until done.</summary>
    private static bool SliceUntil(Func<bool> done, float seconds)
    {
        // The counter goes up once per attempt, but a swipe takes 12 steps, so game time can run
        // well past the given seconds.
        for (int frame = 0; frame < seconds * 60 && !done(); frame++)
        {
            // Takes the first sliceable ingredient that is on screen; bombs and fruit are left
            // alone.
            ScriptModel item = LevelController.ActiveItems.FirstOrDefault(m => m != null && m.canSlice && !m.isBomb && !m.isFruit && OnScreen(m));
            // When there is nothing to cut or no clear swipe, one step passes so the items move
            // on. Every bomb is avoided by 150 px.
            if (item == null || !SwipeThrough(item, LevelController.ActiveItems.Where(m => m != null && m.isBomb)))
            {
                EngineLoop.Step();
            }
        }
        return done();
    }

    /// <summary>
    /// Formations stay paused during the level's intro, so Started marks the point where items
    /// begin to fly.
    /// </summary>
    private static bool Started => !Level.isPausedFormations;

    // ---- the level from start to end ----

    [Fact]
    public void LevelStartsWithItsBarsCookGoWavesFeaturesAndBonuses()
    {
        // Levels 1 to 7 are done, which lets level 8 be opened as a first play.
        Progress(0, 5, 400, 400, 400, 400, 400, 400, 400);
        GameController game = Play(8);

        // Level 8 is a Target level in India with a flame hole, played for the first time.
        Assert.Equal(LevelController.ModeType.Target, Level.LevelMode);
        Assert.True(Level.ScoreBar.gameObject.activeSelf);
        // The Target mode shows only the score bar; the count, life and order bars stay hidden.
        Assert.False(Level.Countbar.gameObject.activeSelf || Level.Lifebar.gameObject.activeSelf || Level.OrderBar.gameObject.activeSelf);
        Assert.Same(Get<Sprite>(Level.Background, "backgroundIndia"), Level.Background.GetComponent<SpriteRenderer>().sprite);
        Assert.Contains(ScriptFeature.Features, f => f is ScriptFlameHole);

        ScriptCook cook = Get<ScriptCook>(game, "tutorialKuchar");
        Assert.True(RunUntil(() => cook.gameObject.activeSelf && cook.CurrentState == ScriptCook.State.On, 3));
        // The cook's intro runs before any item is launched.
        Assert.Empty(LevelController.ActiveItems);
        Assert.True(RunUntil(() => EngineLoop.Find("GoText(Clone)") != null, 2));
        Assert.Empty(LevelController.ActiveItems);

        // Waves fly once "Go" is shown; the sword's abilities bring every bonus within 25 s.
        HashSet<FormationItem.BonusType> seen = new HashSet<FormationItem.BonusType>();
        // Collects bonus types for the whole 25 s, since the lambda never ends the wait.
        RunUntil(() =>
        {
            seen.UnionWith(LevelController.ActiveItems.Where(m => m != null).Select(m => m.BonusType));
            return false;
        }, 25);
        Assert.True(Level.TotalItems > 10);
        Assert.Contains(FormationItem.BonusType.None, seen);
        Assert.Contains(FormationItem.BonusType.Pumpkin, seen);
        Assert.Contains(FormationItem.BonusType.DragonEgg, seen);
        Assert.Contains(FormationItem.BonusType.MoneyBag, seen);
        // Any one of the sword abilities is enough, as only some of them may turn up within the
        // time.
        Assert.Contains(seen, b => b == FormationItem.BonusType.Double || b == FormationItem.BonusType.Freeze || b == FormationItem.BonusType.Freedom);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ASwipeAcrossThreeItemsCutsThemWithPiecesSplashesAndCombo()
    {
        Progress(0, 5, 400, 400, 400);
        GameController game = Play(3);
        int chain = 0;
        // Mirrors the chain meter's bonus: each time the level changes, 50 times the new level is
        // added, so the score check below can allow for it.
        Get<ScriptBlitzEffect>(game, "blitzEffect").OnChainLevelChanged += b => chain += 50 * b.Level;
        List<ScriptModel> row = null;
        Assert.True(RunUntil(() =>
        {
            List<ScriptModel> up = LevelController.ActiveItems.Where(m => m != null && !m.isBomb && OnScreen(m)).ToList();
            // Keeps the items that have at least two others (counting themselves, three) within 30
            // px of their height, i.e. a row a horizontal swipe can cross.
            row = up.Where(m => up.Count(o => Mathf.Abs(o.transform.position.y - m.transform.position.y) < 30) >= 3).ToList();
            // Swiped at the top of their flight, where they hardly move.
            return row.Count >= 3 && row.All(m => Mathf.Abs(m.rigidbody.velocity.y) < 150) && !LevelController.ActiveItems.Any(m => m != null && m.isBomb);
        }, 30));

        // Copied before the swipe, so any item the stroke cuts can be counted afterwards,
        // including items outside the row.
        List<ScriptModel> flying = LevelController.ActiveItems.ToList();
        float y = ScreenOf(row[0]).y;
        // A full-width horizontal swipe at the row's screen height.
        Swipe(new Vector3(0, y), new Vector3(1280, y));

        Assert.All(row, m => Assert.False(m.canSlice));
        // 10 per item, as much again for the combo, and the chain meter's bonus if it rose.
        int cut = flying.Count(m => !m.canSlice);
        // For example, three items cut with no change in chain level give 2 × 10 × 3 + 0 = 60.
        Assert.Equal(2 * 10 * cut + chain, Level.ScoreBar.Score);
        // Cut pieces may be spawned after the swipe, so a short wait of 30 steps is allowed.
        Assert.True(RunUntil(() => EngineLoop.FindAll<ScriptModelCut>().Count >= row.Count, 0.5f));
        Assert.NotEmpty(EngineLoop.FindAll<ScriptSplash>());
        Assert.Contains(EngineLoop.FindAll<ScriptText>(), t => t.Text.StartsWith("Combo"));
    }

    [Fact]
    public void WinningPaysTheRewardsSavesScoreAndStarsMovesThePlayerUpAndNextOpensTheMap()
    {
        // Level 3 was already played with a score of 100 and there are 100 gold, so the rewards
        // show up as the gold above 100 and the saved score must rise.
        Progress(100, 5, 400, 400, 100);
        GameController game = Play(3);
        LevelCompletedDialog dialog = Get<LevelCompletedDialog>(game, "levelCompletedDialog");

        Assert.True(RunUntil(() => Started, 5));
        Assert.True(SliceUntil(() => dialog.gameObject.activeSelf, 60));
        // The rewards are paid only when the final animation ends, so the checks below wait for
        // it.
        Assert.True(RunUntil(() => IsOn(dialog) && !dialog.isFinalAnim, 10));

        int score = Level.ScoreBar.Score;
        Assert.True(score >= 150);
        // scores is 0-based: index 2 is level 3.
        Assert.Equal(score, PlayerData.scores[2]);
        Assert.Equal(Common.getStars(3, score), PlayerData.dbStars[2]);
        Assert.True(dialog.GetTotalReward() > 0);
        Assert.Equal(100 + dialog.GetTotalReward(), PlayerData.gold);
        // The player's row climbed from 4th (100 was below all three friends).
        FriendListAreaPlayer you = EngineLoop.FindAll<FriendListAreaPlayer>().Single(r => r.transform.FindChild("Name").GetComponent<EasyFontTextMesh>().Text == "You");
        Assert.True(you.iPosition < 4);
        Assert.Equal(score, you.iScore);

        Click(Get<ScaleScript>(dialog, "buttonNext"));
        Assert.True(RunUntil(() => Application.loadedLevelName == "sceneMap", 5));
        // The map is told through PlayerPrefs "next" to move on to the next level.
        Assert.Equal(1, PlayerPrefs.GetInt("next"));
    }

    [Fact]
    public void LivesLostThenClosingCostsALifeShowsTheNoLivesCookAndRetryOpensTheNoLivesDialog()
    {
        // A single life left, so closing the expired dialog uses up the last one.
        Progress(0, 1, 400, 400, 400, 400, 400, 400);
        GameController game = Play(6);
        ExpiredDialog expired = Get<ExpiredDialog>(game, "expiredDialog");
        LevelFailedDialog failed = Get<LevelFailedDialog>(game, "levelFailedDialog");

        // Nothing sliced: three ingredients fall and the lives bar runs out.
        Assert.True(RunUntil(() => IsOn(expired), 30));
        Assert.Equal(0, Level.Lifebar.Lives);
        // Losing the level's lives bar leaves the player's lives alone; a life is charged only
        // when the expired dialog is closed.
        Assert.Equal(1, PlayerData.Lives);

        Click(expired.transform.FindChild("closeButton"));
        Assert.True(RunUntil(() => IsOn(failed), 5));
        Assert.Equal(0, PlayerData.Lives);

        // Three seconds so the failed dialog's cook can finish coming on.
        RunUntil(() => false, 3);
        ScriptCook cook = Get<ScriptCook>(failed, "cook");
        Assert.Equal((ScriptCook.Type.NoLives, ScriptCook.State.On), (cook.CookType, cook.CurrentState));
        Assert.True(cook.gameObject.activeInHierarchy);
        Click(Get<ScaleScript>(failed, "buttonRetry"));
        // With no lives left, retry stays in the game scene and opens the no-lives dialog instead
        // of restarting.
        Assert.True(RunUntil(() => IsOn(Get<Dialog>(failed, "noLivesDialog")), 2));
        Assert.Equal("sceneGame", Application.loadedLevelName);
    }

    [Fact]
    public void PauseStopsTimeClosingResumesAndEndGameCostsALife()
    {
        Progress(0, 5, 400, 400, 400);
        GameController game = Play(3);
        PausedDialog pause = Get<PausedDialog>(game, "pauseDialog");
        Assert.True(RunUntil(() => LevelController.ActiveItems.Count > 0, 10));

        // A pause followed by a resume, as when the app goes to the background and back, opens the
        // pause dialog.
        EngineLoop.SendApplicationPause(true);
        EngineLoop.SendApplicationPause(false);
        Assert.True(RunUntil(() => IsOn(pause), 2));
        Vector3 at = LevelController.ActiveItems[0].transform.position;
        // One second passes while the dialog is open; with timeScale at 0 the item must not have
        // moved.
        RunUntil(() => false, 1);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(at, LevelController.ActiveItems[0].transform.position);

        Click(pause.transform.FindChild("closeButton"));
        Assert.True(RunUntil(() => !pause.gameObject.activeSelf, 2));
        Assert.Equal(1f, Time.timeScale);

        // Escape opens the same dialog, as the back key does.
        Input.PressKey(KeyCode.Escape);
        Assert.True(RunUntil(() => IsOn(pause), 2));
        Click(pause.transform.FindChild("endGameButton"));
        Assert.True(RunUntil(() => IsOn(Get<Dialog>(game, "levelFailedDialog")), 3));
        // Ending the game from the pause dialog costs one of the five lives.
        Assert.Equal(4, PlayerData.Lives);
        Assert.DoesNotContain(LevelController.ActiveItems, m => m != null);
    }

    [Fact]
    public void Interstitial_AfterLevel8_TheAdsHideCarriesOutTheFailedDialogsRetry()
    {
        // Levels 1 to 8 are done, and an interstitial is fetched before the level starts so that
        // one is ready.
        Progress(0, 5, 400, 400, 400, 400, 400, 400, 400, 400);
        Heyzap.HZInterstitialAd.fetch();
        GameController game = Play(3);
        LevelFailedDialog failed = Get<LevelFailedDialog>(game, "levelFailedDialog");
        Assert.True(RunUntil(() => LevelController.ActiveItems.Count > 0, 10));
        Input.PressKey(KeyCode.Escape);
        Assert.True(RunUntil(() => IsOn(Get<PausedDialog>(game, "pauseDialog")), 2));
        Click(Get<PausedDialog>(game, "pauseDialog").transform.FindChild("endGameButton"));
        Assert.True(RunUntil(() => IsOn(failed), 3));

        Click(Get<ScaleScript>(failed, "buttonRetry"));
        // Retry first shows the ad; the play dialog waits until the ad is gone.
        Assert.True(RunUntil(() => GameController.HZOnScreen, 2));
        Assert.False(IsOn(Get<Dialog>(game, "playDialog")));
        Assert.True(RunUntil(() => IsOn(Get<Dialog>(game, "playDialog")), 2));
        Assert.False(GameController.HZOnScreen);
    }

    [Fact]
    public void FirstCutTutorialHoldsTheItemUnderTheHandAndSendsStarsToTheBar()
    {
        // No Progress call: level 1 on a fresh save, which runs the first-cut tutorial.
        GameController game = Play(1);
        PopupDialog popup = Get<PopupDialog>(game, "popupDialog");

        Assert.True(RunUntil(() => popup.gameObject.activeSelf && LevelController.ActiveItems.Count > 0, 10));
        ScriptModel item = LevelController.ActiveItems.Single();
        // The tutorial holds the item still as kinematic. The two seconds that follow check that
        // it really does not move.
        Assert.True(item.rigidbody.isKinematic);
        Assert.NotNull(EngineLoop.Find("TutorialHand(Clone)"));
        Vector3 at = item.transform.position;
        RunUntil(() => false, 2);
        Assert.Equal(at, item.transform.position);

        Swipe(ScreenOf(item) + Vector3.left * 200, ScreenOf(item) + Vector3.right * 200);
        // The score does not go up at the cut; the coins fly to the bar and the 10 points come
        // when they arrive.
        Assert.Equal(0, Level.ScoreBar.Score);
        Assert.NotEmpty(EngineLoop.FindAll<CoinsScript>());
        Assert.Null(EngineLoop.Find("TutorialHand(Clone)"));
        Assert.True(RunUntil(() => Level.ScoreBar.Score == 10, 2));
        // After the first cut the popup closes and the level's formations start.
        Assert.True(RunUntil(() => !popup.gameObject.activeSelf && Started, 5));
    }

    // ---- the rules the level rests on ----

    /// <summary>Ends a started Target level as reaching its target does, and waits for the paid rewards.</summary>
    private static LevelCompletedDialog Complete(GameController game)
    {
        LevelCompletedDialog dialog = Get<LevelCompletedDialog>(game, "levelCompletedDialog");
        // Setting the score straight to the target ends the level as a win, without slicing
        // anything.
        Level.ScoreBar.Score = Level.ScoreTarget;
        Assert.True(RunUntil(() => IsOn(dialog) && !dialog.isFinalAnim, 20));
        return dialog;
    }

    /// <summary>
    /// Only lines with a value above zero are shown, so the zero lines are dropped, leaving the
    /// shown rewards in order, each by its localized key.
    /// </summary>
    private static List<KeyValuePair<string, int>> Rewards(LevelCompletedDialog dialog) =>
        Get<LevelRewardItem[]>(dialog, "rewardItems").Where(r => r.RewardValue > 0)
            .Select(r => new KeyValuePair<string, int>(Get<LocalizedTextMesh>(r, "rewardText").LocalizedKey, r.RewardValue)).ToList();

    [Fact]
    public void Rewards_AreRankedByValueAndTrimmedToThreeAtTheCutOff()
    {
        // Levels 1 to 3 were already won, so this win is not a first one and the rewards are not
        // multiplied.
        Progress(0, 5, 400, 400, 400);
        GameController game = Play(3);
        Assert.True(RunUntil(() => Started, 5));
        // Everything sliced (40); four rewards of 15: a 6-combo, 15 combos, 15 ice cubes, no eggplant with
        // Freeze had; 10 burned (10). Kept: the 40 and two of the 15s, picked at random.
        Set(game, "totalItemsCut", 100);
        Set(game, "maxCombo", 6);
        Set(game, "comboCount", 15);
        Set(game, "freezedModelHit", 15);
        Set(game, "burnedModelHit", 10);
        string[] ties = { "ComboX6", "MadeCombos15", "IceCubesHit15", "NoBonusEggplant" };

        List<KeyValuePair<string, int>> shown = Rewards(Complete(game));

        Assert.Equal(3, shown.Count);
        Assert.Equal(new KeyValuePair<string, int>("Reward.AllSliced", 40), shown[0]);
        Assert.All(shown.Skip(1), r => Assert.Contains(r.Key, ties.Select(t => "Reward." + t)));
        Assert.All(shown.Skip(1), r => Assert.Equal(15, r.Value));
        Assert.NotEqual(shown[1].Key, shown[2].Key);
        // 40 + 15 + 15 = 70, paid once, with no multiplier on a repeated win.
        Assert.Equal(70, PlayerData.gold);

        // The same level's list again and again: the tie is broken at random, never past the cut-off.
        HashSet<string> kept = new HashSet<string>();
        for (int i = 0; i < 20; i++)
        {
            // GetRewardList is private, so it is called by reflection to draw the list again on
            // the same game state.
            List<LevelCompletedDialog.RewardType> list = (List<LevelCompletedDialog.RewardType>)typeof(GameController)
                .GetMethod("GetRewardList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(game, null);
            Assert.Equal(3, list.Count);
            Assert.Equal(LevelCompletedDialog.RewardType.AllSliced, list[0]);
            Assert.Equal(2, list.Skip(1).Distinct().Count(r => ties.Contains(r.ToString())));
            kept.UnionWith(list.Skip(1).Select(r => r.ToString()));
        }
        // Across 20 draws every one of the four tied rewards turned up at least once, which shows
        // that the tie is broken at random each time.
        Assert.Equal(ties.Length, kept.Count);
    }

    [Fact]
    public void Rewards_AreMultipliedByFiveOnTheFirstWinOnly()
    {
        // Only levels 1 and 2 are done, so level 3 is won for the first time here.
        Progress(0, 5, 400, 400);
        GameController game = Play(3);
        Assert.True(RunUntil(() => Started, 5));
        LevelCompletedDialog dialog = Complete(game);
        int sum = Rewards(dialog).Sum(r => r.Value);
        Assert.True(sum > 0);
        Assert.Equal(5 * sum, dialog.GetTotalReward());
        Assert.Equal(5 * sum, PlayerData.gold);
        Assert.True(Get<EasyFontTextMesh>(dialog, "firstTimeWinText").gameObject.activeSelf);

        // The gold after the first win, so that the second win's pay can be checked on its own.
        int gold = PlayerData.gold;
        // The same level again is a repeat, so the plain sum is paid and the first-time text is
        // hidden.
        game = Play(3);
        Assert.True(RunUntil(() => Started, 5));
        dialog = Complete(game);
        sum = Rewards(dialog).Sum(r => r.Value);
        Assert.Equal(sum, dialog.GetTotalReward());
        Assert.Equal(gold + sum, PlayerData.gold);
        Assert.False(Get<EasyFontTextMesh>(dialog, "firstTimeWinText").gameObject.activeSelf);
    }

    [Fact]
    public void Rewards_ATapThatSkipsTheAnimationWhileALineFadesInPaysTheWholeTotal()
    {
        Progress(0, 5, 400, 400);
        GameController game = Play(3);
        Assert.True(RunUntil(() => Started, 5));
        LevelCompletedDialog dialog = Get<LevelCompletedDialog>(game, "levelCompletedDialog");
        GameObject firstLine = Get<tk2dSprite>(Get<LevelRewardItem[]>(dialog, "rewardItems")[0], "cointsSprite").transform.parent.gameObject;
        Level.ScoreBar.Score = Level.ScoreTarget;
        // Waits until the first reward line appears, then 0.1 s more so the tap comes while that
        // line is still fading in.
        Assert.True(RunUntil(() => dialog.isFinalAnim && firstLine.activeSelf, 20));
        RunUntil(() => false, 0.1f);

        // A single step with the button down and then release: a tap at the centre of the screen
        // that skips the animation.
        Input.SetMouse(new Vector3(640, 360, 0), true);
        EngineLoop.Step();
        Input.SetMouse(new Vector3(640, 360, 0), false);
        Assert.True(RunUntil(() => IsOn(dialog) && !dialog.isFinalAnim, 20));
        RunUntil(() => false, 1);
        // The gold started at 0, so it must equal the whole total, including the lines the tap
        // skipped.
        Assert.Equal(dialog.GetTotalReward(), PlayerData.gold);
        Assert.Equal(PlayerData.gold.ToString(), Get<EasyFontTextMesh>(dialog, "totalRewardValue").Text);
    }

    [Fact]
    public void Continue_Costs3440GoldAndOpensTheStoreWhenThereIsLess()
    {
        // 3439 is one short of the 3440 that continuing costs.
        Progress(3439, 5, 400, 400, 400, 400, 400, 400);
        GameController game = Play(6);
        ExpiredDialog expired = Get<ExpiredDialog>(game, "expiredDialog");
        Assert.True(RunUntil(() => IsOn(expired), 30));

        Click(Get<GameObject>(expired, "buttonPlayOn").transform);
        Dialog store = Get<Dialog>(expired, "buyDialog");
        Assert.True(RunUntil(() => IsOn(store), 2));
        // With too little gold the store opens over the expired dialog, nothing is taken, and the
        // expired dialog stays open.
        Assert.Equal(3439, PlayerData.gold);
        Assert.True(IsOn(expired));
        store.CloseDialog();
        Assert.True(RunUntil(() => !store.gameObject.activeSelf, 2));

        PlayerData.gold = 3440;
        Click(Get<GameObject>(expired, "buttonPlayOn").transform);
        Assert.True(RunUntil(() => !expired.gameObject.activeSelf, 5));
        // Exactly 3440 is accepted and leaves 0 gold. The lives bar is refilled to 3 and the
        // continue is counted.
        Assert.Equal(0, PlayerData.gold);
        Assert.Equal(3, Level.Lifebar.Lives);
        Assert.Equal(1, Level.continue_used);
        Assert.True(RunUntil(() => Started, 5));
    }

    [Fact]
    public void VirtualLeaderboardPosition_IsThePlayersPlaceAmongTheThreeVirtualFriends()
    {
        Progress(0, 5, 400, 400, 400);
        GameController game = Play(3);
        FriendListArea friends = Get<FriendListArea>(game, "friendListArea");
        // Level 3's friends hold 250, 200 and 150; a tie ranks the player first.
        foreach (int score in new[] { 250, 200, 150, 149 })
        {
            Level.ScoreBar.Score = score;
            // Both the live score and the saved score are set, and Init rebuilds the rows from
            // them.
            PlayerData.scores[2] = score;
            friends.Init(3);
            int expected = Get<FriendListAreaPlayer>(friends, "playerRow").iPosition;
            Assert.Equal(expected, Level.GetVirtualLeaderboardPosition());
            // The place is one more than the number of friends strictly above, so 250 gives 1 (a
            // tie ranks first) and 149 gives 4.
            Assert.Equal(1 + new[] { 250, 200, 150 }.Count(t => t > score), expected);
        }
    }

    [Fact]
    public void ScoreTargets_AreReadLowestMiddleHighestWhateverTheirOrder()
    {
        Play(3);
        int[][] orders = { new[] { 150, 200, 250 }, new[] { 250, 150, 200 } };
        foreach (int[] targets in orders)
        {
            Set(Level, "scoreTarget1", targets[0]);
            Set(Level, "scoreTarget2", targets[1]);
            Set(Level, "scoreTarget3", targets[2]);
            // The getters sort the three targets whatever order they were set in.
            Assert.Equal(new[] { 150, 200, 250 }, new[] { Level.GetScoreTarget1(), Level.GetScoreTarget2(), Level.GetScoreTarget3() });
            Level.ScoreBar.Score = 210;
            // 210 has only 250 above it, which gives place 2 in either order.
            Assert.Equal(2, Level.GetVirtualLeaderboardPosition());
        }
        Set(Level, "scoreTarget1", 200);
        Set(Level, "scoreTarget2", 100);
        Set(Level, "scoreTarget3", 200);
        // Duplicates are kept: 200, 100 and 200 read as 100, 200, 200.
        Assert.Equal(new[] { 100, 200, 200 }, new[] { Level.GetScoreTarget1(), Level.GetScoreTarget2(), Level.GetScoreTarget3() });
    }

    [Fact]
    public void Pumpkin_CutsEveryIngredientInTheAirEvenWithADragonEggAmongThem()
    {
        // Levels 1 to 8 are done, so level 8 can be replayed.
        Progress(0, 5, 400, 400, 400, 400, 400, 400, 400, 400);
        Play(8);
        ScriptModel pumpkin = null;
        List<ScriptModel> others = null;
        // The first pumpkin and dragon egg fly together; the swipe keeps clear of every other item.
        for (int frame = 0; frame < 40 * 60; frame++)
        {
            pumpkin = LevelController.ActiveItems.FirstOrDefault(m => m != null && m.BonusType == FormationItem.BonusType.Pumpkin);
            // Balloons, bombs, fruit and items lower than 100 px below the screen are left out of
            // others.
            others = LevelController.ActiveItems.Where(m => m != null && m != pumpkin && m.canSlice && !m.isBomb && !m.isFruit
                && m.ItemType != FormationItem.ItemType.Balloon && ScreenOf(m).y > -100).ToList();
            if (pumpkin != null && OnScreen(pumpkin) && others.Count > 1 && others.Any(m => m.BonusType == FormationItem.BonusType.DragonEgg)
                && SwipeThrough(pumpkin, LevelController.ActiveItems.Where(m => m != pumpkin), 80))
            {
                break;
            }
            EngineLoop.Step();
        }

        Assert.False(pumpkin.canSlice);
        // Each ingredient in the air is cut by the pumpkin, the dragon egg among them.
        Assert.All(others, m => Assert.False(m.canSlice));
        Assert.Empty(EngineLoop.Exceptions);
    }
}

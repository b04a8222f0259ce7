/*
 * Runs one level of the slicing game. Awake builds the level's LevelController from the index
 * saved in PlayerPrefs and subscribes to its bars, bonus effects, dialogs and the interstitial ad
 * listener. Start plays the intro bar animation, then an optional cook tutorial and the Go text,
 * which resumes play. Update turns mouse or touch presses into blade coroutines, whose hits reach
 * OnModelHit and OnCombo and change the counters and the score. Each end of a level (target met,
 * count elapsed, orders done, lives lost, bomb cut) leads to ShowFinalDialog, and the dialog hide
 * handlers then move on to retry, continue or the map scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

/// <summary>
/// One instance per game scene. Most state is in instance fields that start over when the scene
/// reloads, but HZOnScreen, ChartboostCountLeft, ScriptBlade.DefaultType and
/// ScriptScorebar.ScorePerItem are static and keep their values across reloads.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set true just before an interstitial is shown and false again on its hide or failed event.
    /// While it is true, Update ignores Escape and OnApplicationPause does not open the pause
    /// dialog over the ad.
    /// </summary>
    public static bool HZOnScreen = false;
    /// <summary>
    /// These three flags are set in Start from the runtime platform. Desktop, editor and web
    /// players count as mouse and keyboard, and every other platform counts as touch, so Update
    /// runs either the mouse path or the touch path, never both.
    /// </summary>
    bool bMousePresent = false;
    bool bKeyboardPresent = false;
    bool bTouchesPresent = false;
    bool bFirePressed = false;
    /// <summary>
    /// Read from the PlayerPrefs key "level" in Awake. A value of 0 skips PlayDialog.Init on retry
    /// and skips the score saving in ShowLevelCompletedDialog.
    /// </summary>
    int levelNumber;
    /// <summary>
    /// Clone made in Awake. It owns the score, count, life and order bars and the bonus effects
    /// that this class subscribes to and reads.
    /// </summary>
    LevelController levelController;
    /// <summary>
    /// Each of these text prefabs is cloned once per message. The code reacts when the clone raises
    /// OnStateChanged with State.On, which is the point where the next step of a sequence starts.
    /// </summary>
    [SerializeField] private ScriptText goTextPrefab;
    [SerializeField] private ScriptText finalTextPrefab;
    [SerializeField] private ScriptScreenFlash screenFlashPrefab;
    [SerializeField] private ScriptShake cameraShake;
    [SerializeField] private TextController textController;
    [SerializeField] private CoinsScript CoinsAnimPrefab;
    [SerializeField] private ScriptBlade bladePrefab;
    [SerializeField] private ParticleSystem confety;
    [SerializeField] private ScriptDimm dimm;
    [SerializeField] private ScriptChainText chainTextPrefab;
    [SerializeField] private FacebookDialog facebookDialog;
    [SerializeField] private PopupDialog popupDialog;
    [SerializeField] private Dialog levelCompletedDialog;
    [SerializeField] private Dialog levelFailedDialog;
    [SerializeField] private Dialog expiredDialog;
    [SerializeField] private Dialog playDialog;
    [SerializeField] private Dialog noLivesDialog;
    [SerializeField] private FriendListArea friendListArea;
    [SerializeField] private Dialog pauseDialog;
    [SerializeField] private PauseButton pauseButton;
    [SerializeField] private PanelArea panel;
    /// <summary>
    /// The same cook object is used for tutorial bubbles, for the end-of-level result pose and for
    /// the cup animation.
    /// </summary>
    [SerializeField] private ScriptCook tutorialKuchar;
    [SerializeField] private ScriptBlitzEffect blitzEffect;
    [SerializeField] private ScriptCriticalFlash criticalFlash;
    [SerializeField] private ScriptTutorialHand tutorialHandPrefab;
    [SerializeField] private AudioClip StartGameSound;
    [SerializeField] private AudioClip applauseSound;
    [SerializeField] private AudioClip fireworkSound;
    [SerializeField] private AudioClip CriticalSound;
    [SerializeField] private AudioClip music;

    /// <summary>
    /// Copied from the completed or failed dialog when that dialog reaches Off.
    /// OnChartboostFinished reads it, and that call can come later from the ad listener once the
    /// interstitial hides.
    /// </summary>
    Dialog.Result finalDialogResult;
    /// <summary>
    /// Counts down the final-dialog closes until another interstitial may show. It is static, so it
    /// carries across level reloads. It drops by one on each close that has a result, and when an
    /// ad is shown it is reset to 3 or 4 (past level 18) or to 4 or 5.
    /// </summary>
    public static int ChartboostCountLeft;

    /// <summary>
    /// Per-level statistics filled in by OnModelHit and OnCombo. They start at zero on each scene
    /// load and feed GetRewardList, the analytics calls and the achievement increments at the end
    /// of ShowFinalDialog.
    /// </summary>
    private int combo5Count = 0;
    private int comboCount = 0;
    private int maxCombo = 0;
    private int bombHits = 0;
    private int wrongHits = 0;
    private int criticalCount = 0;
    private int pumpkinCount = 0;
    private int freezeCount = 0;
    private int freedomCount = 0;
    private int doubleCount = 0;
    /// <summary>
    /// Each flag latches true when a bonus of one kind is cut while the other named bonus effects
    /// are still active, and nothing resets it during the level. The flags decide the
    /// TwoEggplantsAtOnce and ThreeEggplantsAtOnce rewards.
    /// </summary>
    private bool FreezeFreedomAtOnce = false;
    private bool FreezeDoubleAtOnce = false;
    private bool FreedomDoubleAtOnce = false;
    private bool FreezeFreedomDoubleAtOnce = false;
    private int moneyBagCount = 0;
    private int freezedModelHit = 0;
    private int burnedModelHit = 0;
    private int bonusIngredientsCount = 0;
    private int bonusIngredientsCut = 0;
    private int oliveCut = 0;
    private int totalItemsCut = 0;

    void Awake()
    {
        // DefaultType is static and so outlives the previous scene. It is reset here so a bonus
        // blade type left over from the last level does not carry into this one.
        ScriptBlade.DefaultType = ScriptBlade.BladeType.Default;

        levelNumber = PlayerPrefs.GetInt("level");
        SocialWrapper.Init(facebookDialog);


        // GetLevel gives a prefab for the level number. All the subscriptions below go to the
        // clone, not to the prefab.
        levelController = Instantiate(ScriptLevelUpdater.GetLevel(levelNumber)) as LevelController;

        // The pause dialog and the expired dialog each get their own handler, because their
        // results lead to different flows (resume or quit, versus continue or fail).
        pauseDialog.OnStatusChanged += OnPauseDialogHide;
        expiredDialog.OnStatusChanged += OnExpiredDialogHide;

        // Both final dialogs share one handler, so the ad gate and the scene change behave the
        // same after a win or a loss.
        levelCompletedDialog.OnStatusChanged += OnFinalDialogHide;
        levelFailedDialog.OnStatusChanged += OnFinalDialogHide;
        playDialog.OnStatusChanged += OnPlayDialogHide;
        noLivesDialog.OnStatusChanged += OnNoLivesDialogHide;

        // These are the four triggers that end a level: score target reached, count elapsed, lives
        // lost and orders completed. Each one starts its own path, and all of them end in
        // ShowFinalDialog.
        levelController.ScoreBar.OnTargetCompleted += OnTargetCompleted;
        levelController.Countbar.OnElapsed += OnCountElapsed;
        levelController.Lifebar.OnLivesLost += OnLivesLost;
        levelController.OrderBar.OnCompleted += OnOrdersCompleted;

        // Each bonus effect resets the shared blade type when it finishes. Compare the three
        // finish handlers below.
        levelController.bonusFreezeEffect.OnFinish += OnFreezeBonusFinish;
        levelController.bonusFreedomEffect.OnFinish += OnFreedomBonusFinish;
        levelController.bonusDoubleEffect.OnFinish += OnDoubleBonusFinish;

        // Only the hide and failed events move the flow on, by calling OnChartboostFinished. The
        // final dialog's result is therefore applied only after the ad is gone. The failed and
        // fetch_failed events also start a new fetch so that an ad can be ready next time.
        Heyzap.HZInterstitialAd.setDisplayListener((adState, adTag) => 
        {
            if (adState.Equals("show"))
            {
            }
            if (adState.Equals("hide"))
            {
                HZOnScreen = false;
                OnChartboostFinished();
            }
            if (adState.Equals("click"))
            {
            }
            if (adState.Equals("failed"))
            {
                Heyzap.HZInterstitialAd.fetch();
                HZOnScreen = false;
                OnChartboostFinished();
            }
            if (adState.Equals("available"))
            {
            }
            if (adState.Equals("fetch_failed"))
            {
                Heyzap.HZInterstitialAd.fetch();
            }
            if (adState.Equals("audio_starting"))
            {
            }
            if (adState.Equals("audio_finished"))
            {
            }
        });

        // OnGameOver shows the failure text. Chain level changes award chain bonus score through
        // OnChainLevelChanged.
        levelController.OnGameOver += OnGameOver;
        blitzEffect.OnChainLevelChanged += OnChainLevelChanged;
    }

    /// <summary>
    /// Resets the blade only if its type is still Freeze. If a newer bonus has already changed the
    /// type, ending the older freeze leaves the newer blade in place.
    /// </summary>
    private void OnFreezeBonusFinish(object sender)
    {
        if (ScriptBlade.DefaultType == ScriptBlade.BladeType.Freeze)
        {
            ScriptBlade.DefaultType = ScriptBlade.BladeType.Default;
        }
    }

    /// <summary>
    /// Same rule as the freeze handler, applied to the Freedom blade type.
    /// </summary>
    private void OnFreedomBonusFinish(object sender)
    {
        if (ScriptBlade.DefaultType == ScriptBlade.BladeType.Freedom)
        {
            ScriptBlade.DefaultType = ScriptBlade.BladeType.Default;
        }
    }

    /// <summary>
    /// Same rule as the freeze handler, applied to the Double blade type.
    /// </summary>
    private void OnDoubleBonusFinish(object sender)
    {
        if (ScriptBlade.DefaultType == ScriptBlade.BladeType.Double)
        {
            ScriptBlade.DefaultType = ScriptBlade.BladeType.Default;
        }
    }

    /// <summary>
    /// Applies the stored final dialog result. Retry reopens the play dialog for this level. Next
    /// and Close both go to the map through the loading scene and differ only in the "next" value
    /// written to PlayerPrefs. Any other result does nothing.
    /// </summary>
    private void OnChartboostFinished()
    {
        switch (finalDialogResult)
        {
            case Dialog.Result.Retry:
                // Level 0 opens the play dialog without Init, so it keeps whatever setup it
                // already had.
                if (levelNumber != 0)
                {
                    (playDialog as PlayDialog).Init(levelNumber);
                }
                playDialog.ShowDialog();
                break;

            case Dialog.Result.Next:
                // Writes 1 here and 0 in the Close branch. This is the only difference between
                // moving on and leaving to the map.
                PlayerPrefs.SetInt("next", 1);
                // LevelName and prevScene are written before the load starts, so they already hold
                // the target map scene and the origin when sceneLoading runs.
                LoadingScript.LevelName = "sceneMap";
                LoadingScript.prevScene = LoadingScript.sceneType.Game;
                Application.LoadLevel("sceneLoading");
                break;

            case Dialog.Result.Close:
                PlayerPrefs.SetInt("next", 0);
                LoadingScript.LevelName = "sceneMap";
                LoadingScript.prevScene = LoadingScript.sceneType.Game;
                Application.LoadLevel("sceneLoading");
                break;
        }
    }

    /// <summary>
    /// Runs on each state change of the pause dialog. SlidingOff does only UI work during the
    /// slide. Off does the real resume or quit once the dialog is fully gone.
    /// </summary>
    private void OnPauseDialogHide(Dialog sender)
    {
        switch (sender.ResultState)
        {
            case Dialog.Result.Close:
                if (sender.CurrentState == Dialog.State.SlidingOff)
                {
                    pauseButton.Show();
                }
                else if (sender.CurrentState == Dialog.State.Off)
                {
                    // Restarts the bomb fuse sounds that Pause paused, and only when sounds are
                    // enabled.
                    foreach (ScriptModel model in LevelController.ActiveItems)
                    {
                        if (model.isBomb && ScriptAudio.isSounds)
                        {
                            model.GetComponent<AudioSource>().Play();
                        }
                    }
                    // Blades come back only at Off, so a swipe made while the dialog is still
                    // sliding away cannot cut anything.
                    disableBlades = false;
                }
                break;

            // Quitting from pause. SlidingOff clears the bars and models and finishes the level.
            // Off costs a life, logs a quit and shows the failed dialog with no cook.
            case Dialog.Result.EndGame:
                if (sender.CurrentState == Dialog.State.SlidingOff)
                {
                    levelController.HideBars();
					levelController.RemoveAllModels();
                    levelController.Finish();
                }
                else if (sender.CurrentState == Dialog.State.Off)
                {
                    // A quit costs a life the same way a lost level does.
                    PlayerData.RemoveLife(levelNumber);

                    Analytics.LogLevelQuit(levelNumber);

                    levelFailedDialog.InitCook(null);
                    ShowLevelFailedDialog();
                }
                break;
        }
    }

    /// <summary>
    /// Handles the expired dialog, which is shown for out of ingredients, lives lost or orders
    /// failed. Close gives up the level, while PlayOn and Refill continue it through
    /// LevelController.
    /// </summary>
    private void OnExpiredDialogHide(Dialog sender)
    {
        switch (sender.ResultState)
        {
            case Dialog.Result.Close:
                if (sender.CurrentState == Dialog.State.SlidingOff)
                {
                    levelController.HideBars();
                    levelController.RemoveAllModels();
                    levelController.Finish();
                }
                else if (sender.CurrentState == Dialog.State.Off)
                {
                    // Giving up costs a life and is logged as a failed "classic" result, along
                    // with whether the dialog offered a video.
                    PlayerData.RemoveLife(levelNumber);

                    Analytics.LogLevelResult(levelNumber, PlayerData.GetTryCharge(levelNumber), levelController.continue_used, false, (sender as ExpiredDialog).hasVideo,
                                             levelController.ScoreBar.Score, levelController.ScoreBar.BonusScore, bonusIngredientsCount,
                                             comboCount, wrongHits, bombHits, blitzEffect.MaxChain, blitzEffect.ChainStartCount, criticalCount,
											 levelController.GetVirtualLeaderboardPosition(), "classic", GetPercOfIssue());

                    // The cook shown on the failed dialog depends on the life count after the
                    // removal above. For example, 1 life before the removal leaves 0, so the
                    // NoLives cook is shown.
                    if (PlayerData.Lives == 0)
                    {
                        levelFailedDialog.InitCook(new [] { ScriptCook.Type.NoLives });
                    }
                    else
                    {
                        levelFailedDialog.InitCook(new [] { ScriptCook.Type.LevelFailed });
                    }
                    ShowLevelFailedDialog();
                }
                break;

            // Continue. The panel hides and the pause button returns while the dialog slides. The
            // real continue starts once the dialog is Off.
            case Dialog.Result.PlayOn:
                if (sender.CurrentState == Dialog.State.SlidingOff)
                {
                    panel.HidePanel();
                    pauseButton.Show();
                }
                else if (sender.CurrentState == Dialog.State.Off)
                {
                    // The callback runs after the continue completes. livesOutWhenCountElapsed is set in
                    // OnCountElapsedCoroutine when lives had already run out. In that case the
                    // count-elapsed flow drives what happens next, so the Go text and Resume are
                    // skipped here.
                    levelController.PlayOn(() => 
                    {
                        if (!livesOutWhenCountElapsed)
                        {
                            pauseButton.collider.enabled = true;
                            ScriptText goText = Instantiate(goTextPrefab) as ScriptText;
                            goText.OnStateChanged += (ScriptText sender2) => 
                            {
                                if (sender2.CurrentState == ScriptText.State.On)
                                {
                                    levelController.Resume();
                                }
                            };
                        }
                    });

                    // Blades are enabled right away, without waiting for the PlayOn callback or
                    // the Go text.
                    disableBlades = false;
                }
                break;

            case Dialog.Result.Refill:
                if (sender.CurrentState == Dialog.State.SlidingOff)
                {
                    panel.HidePanel();
                    pauseButton.Show();
                }
                else if (sender.CurrentState == Dialog.State.Off)
                {
                    // Same as PlayOn, but after a refill. The livesOutWhenCountElapsed check applies for the same reason.
                    levelController.Refill(() =>
                    {
                        if (!livesOutWhenCountElapsed)
                        {
                            pauseButton.collider.enabled = true;
                            ScriptText goText = Instantiate(goTextPrefab) as ScriptText;
                            goText.OnStateChanged += (ScriptText sender2) =>
                            {
                                if (sender2.CurrentState == ScriptText.State.On)
                                {
                                    levelController.Resume();
                                }
                            };
                        }
                    });
                    // As in PlayOn, blades are enabled right away, before the Refill callback
                    // runs.
                    disableBlades = false;
                }
                break;
        }
    }

    private void OnFinalDialogHide(Dialog sender)
    {
        // During the slide, the panel and the friend list are hidden only for Close and Next. On
        // Retry they stay, because the play dialog opens next.
        if (sender.CurrentState == Dialog.State.SlidingOff)
        {
            switch (sender.ResultState)
            {
                case Dialog.Result.Close:
                case Dialog.Result.Next:
                    panel.HidePanel();
                    friendListArea.Hide();
                    break;
            }
        }
        else if (sender.CurrentState == Dialog.State.Off)
        {
            // The result is stored first, because the ad listener may call OnChartboostFinished
            // later, after this handler has returned.
            finalDialogResult = sender.ResultState;
            if (sender.ResultState != Dialog.Result.None)
            {
                // An interstitial is considered only past level 8 and once the countdown is at
                // zero or below. For example, at level 12 with a count of 0 and an ad available,
                // the ad is shown and the count is reset to 4 or 5. If no ad is ready, the flow
                // continues at once.
                if (PlayerData.CurrentLevel > 8 && ChartboostCountLeft <= 0)
                {
                    if (Heyzap.HZInterstitialAd.isAvailable())
                    {
                        // Random.Range with int bounds excludes the upper bound, so (3, 5) yields
                        // 3 or 4 and (4, 6) yields 4 or 5.
                        ChartboostCountLeft = PlayerData.CurrentLevel > 18 ? UnityEngine.Random.Range(3, 5) : UnityEngine.Random.Range(4, 6);
                        HZOnScreen = true;
                        Heyzap.HZInterstitialAd.show();
                    }
                    else
                    {
                        OnChartboostFinished();
                    }
                }
                else
                {
                    OnChartboostFinished();
                }

                // The decrement runs on every close with a result, including right after a reset
                // and at level 8 or below. A reset to 4 therefore becomes 3 here.
                ChartboostCountLeft--;
            }
        }
    }

    private void OnPlayDialogHide(Dialog sender)
    {
        switch (sender.ResultState)
        {
            // Close from the play dialog goes back to the map through the loading scene.
            case Dialog.Result.Close:
                if (sender.CurrentState == Dialog.State.SlidingOff)
                {
                    panel.HidePanel();
                    friendListArea.Hide();
                }
                else if (sender.CurrentState == Dialog.State.Off)
                {
                    LoadingScript.LevelName = "sceneMap";
                    LoadingScript.prevScene = LoadingScript.sceneType.Game;
                    Application.LoadLevel("sceneLoading");
                }
                break;

            // PlayOn reloads sceneGame directly. That starts a fresh GameController, whose Awake
            // reads the level from PlayerPrefs again.
            case Dialog.Result.PlayOn:
                if (sender.CurrentState == Dialog.State.SlidingOff)
                {
                    panel.HidePanel();
                    friendListArea.Hide();
                }
                else if (sender.CurrentState == Dialog.State.Off)
                {
                    LoadingScript.prevScene = LoadingScript.sceneType.Game;
                    Application.LoadLevel("sceneGame");
                }
                break;
        }
    }

    private void OnNoLivesDialogHide(Dialog sender)
    {
        switch (sender.ResultState)
        {
            // Once the no-lives dialog is fully closed with PlayOn, the play dialog is reopened
            // for this level.
            case Dialog.Result.PlayOn:
                if (sender.CurrentState == Dialog.State.Off)
                {
                    if (levelNumber != 0)
                    {
                        (playDialog as PlayDialog).Init(levelNumber);
                    }
                    playDialog.ShowDialog();
                }
                break;
        }
    }
    
    /// <summary>
    /// Picks the failure message: BombCut gets the bomb text and every other game-over type gets
    /// the generic one. The level is set before ShowDialog, and the friend list and panel are shown
    /// alongside the dialog.
    /// </summary>
    private void ShowLevelFailedDialog()
    {
        switch (levelController.gameOverType)
        {
            case LevelController.GameOverType.BombCut:
                (levelFailedDialog as LevelFailedDialog).FailedLocalizedKey = "DialogFailed.Content.Bomb";
                break;

            default:
                (levelFailedDialog as LevelFailedDialog).FailedLocalizedKey = "DialogFailed.Content.YouFailed";
                break;
        }
        (levelFailedDialog as LevelFailedDialog).Level = levelNumber;
        levelFailedDialog.ShowDialog();
        friendListArea.Init(levelNumber);
        friendListArea.Show();
        panel.ShowPanel();
    }


    private void OnGameOver(LevelController sender)
    {
        // The pause button is hidden at once, and the failure text follows after a 0.5 second
        // delay. When that text reaches On, ShowFinalDialog runs.
        pauseButton.Hide();
        StartCoroutine(ShowFailedText("Game.FinalText.YouFailed", 0.5f));
    }

    private void OnTargetCompleted(ScriptScorebar sender)
    {
        // Play stops and the pause button's collider is turned off, so the pause dialog cannot
        // open during the end sequence.
        levelController.Pause();
        pauseButton.collider.enabled = false;
        StartCoroutine(OnTargetCompletedCoroutine());
    }

    private IEnumerator OnTargetCompletedCoroutine()
    {
        // Waits until every item still in flight has left, because the end sequence must not start
        // while items can be cut.
        while (LevelController.ActiveItems.Count > 0)
        {
            yield return null;
        }

        // If a game over happened while the last items were in flight, for example a bomb cut,
        // this whole level-completed sequence is skipped.
        if (levelController.gameOverType == LevelController.GameOverType.None)
        {
            levelController.BreakBonuses();
            yield return new WaitForSeconds(0.5f);
            ScriptText levelCompletedText = Instantiate(finalTextPrefab) as ScriptText;
            levelCompletedText.Text = LanguageManager.Instance.GetTextValue("Game.LevelCompleted");
            levelController.ScoreBar.StartFinalAnim();
            levelCompletedText.OnStateChanged += (ScriptText sender1) =>
            {
                if (sender1.CurrentState == ScriptText.State.On)
                {
                    // The first time level 2 is played, a cook bubble about bonus ingredients is
                    // shown before the bonus wave, and the wave starts once the cook is fully On.
                    if ((levelNumber == 2) && (levelNumber == PlayerData.CurrentLevel))
                    {
                        tutorialKuchar.Init(ScriptCook.Type.RukaHore, -320, false);
                        tutorialKuchar.AddBubble(LanguageManager.Instance.GetTextValue("TutorialGame.BonusIngredients"));

                        tutorialKuchar.ShowCook((ScriptCook sender ) =>
                        {
                            if (sender.CurrentState == ScriptCook.State.On)
                            {
                                StartFinalBonus();
                            }
                        });
                    }
                    else
                    {
                        StartFinalBonus();
                    }
                }
            };
        }
    }

    private void StartFinalBonus()
    {
        // Stores the count left on the countbar as the bonus wave size. For example, 12 left means
        // a 12-item wave, and GetRewardList later reads that value for the BonusWave rewards.
        bonusIngredientsCount = levelController.Countbar.LevelCount;
        // With nothing left there is no bonus wave, and the completed dialog is shown directly.
        if (levelController.Countbar.LevelCount > 0)
        {
            ScriptText bonusWaveText = Instantiate(finalTextPrefab) as ScriptText;
            bonusWaveText.Text = LanguageManager.Instance.GetTextValue("Game.BonusWave");
            bonusWaveText.OnStateChanged += (ScriptText sender2) =>
            {
                if (sender2.CurrentState == ScriptText.State.On)
                {
                    levelController.StartBonusFrenzy();
                }
            };
        }
        else
        {
            ShowLevelCompletedDialog();
        }
    }

    private void OnCountElapsed(ScriptCountbar sender)
    {
        StartCoroutine(OnCountElapsedCoroutine());
    }

    private IEnumerator OnCountElapsedCoroutine()
    {
        // Same wait as in the target path: all items must be gone before bonuses break and the
        // final text appears.
        while (LevelController.ActiveItems.Count > 0)
        {
            yield return null;
        }
        levelController.BreakBonuses();
        yield return new WaitForSeconds(0.5f);

        // Only LivesByCount adds the lives bonus step. Every other mode goes straight to
        // ShowFinalDialog after the 0.5 second pause.
        if (levelController.LevelMode == LevelController.ModeType.LivesByCount)
        {
            // Records whether lives had already run out before the wait. The PlayOn and Refill
            // callbacks read livesOutWhenCountElapsed to avoid starting a second Go sequence.
            livesOutWhenCountElapsed = levelController.Lifebar.Lives <= 0;
            // Waits here until lives are above zero again, which happens only through a continue
            // or refill from the expired dialog.
            while (levelController.Lifebar.Lives <= 0)
            {
                yield return null;
            }

            // The extra 1.5 seconds are added only when the wait above was needed, giving the
            // continue flow time to finish first.
            if (livesOutWhenCountElapsed)
            {
                yield return new WaitForSeconds(1.5f);
            }

            ScriptText levelCompletedText = Instantiate(finalTextPrefab) as ScriptText;
            levelCompletedText.Text = LanguageManager.Instance.GetTextValue("Game.LevelCompleted");
            // Grows the life bar and routes each life bonus it reports into the score through
            // OnFinalBonus.
            levelController.Lifebar.Grow();
            levelController.Lifebar.OnBonus += OnFinalBonus;
            levelCompletedText.OnStateChanged += (ScriptText sender1) =>
            {
                if (sender1.CurrentState == ScriptText.State.On)
                {
                    // With lives left, the bonus points text and the no-waste bonus run before the
                    // final dialog. With none left, the final dialog opens at once.
                    if (levelController.Lifebar.Lives > 0)
                    {
                        ScriptText bonusPointsText = Instantiate(finalTextPrefab) as ScriptText;
                        bonusPointsText.Text = LanguageManager.Instance.GetTextValue("Game.BonusPoints");
                        bonusPointsText.OnStateChanged += (ScriptText sender2) =>
                        {
                            if (sender2.CurrentState == ScriptText.State.On)
                            {
                                levelController.Lifebar.ShowNoWasteBonus(() =>
                                {
                                    StartCoroutine(ShowFinalDialog());
                                });
                            }
                        };
                    }
                    else
                    {
                        StartCoroutine(ShowFinalDialog());
                    }
                }
            };
        }
        else
        {
            StartCoroutine(ShowFinalDialog());
        }
    }

    private void OnLivesLost(object sender)
    {
        StartCoroutine(ShowFailedText("Game.FinalText.WasteTooMuch", 0f));
    }

    private void OnOrdersCompleted(object sender)
    {
        // Nothing is done when the countbar has no items left. Otherwise play pauses and the
        // orders end sequence begins.
        if (levelController.Countbar.LevelCount > 0)
        {
            levelController.Pause();
            pauseButton.collider.enabled = false;
            StartCoroutine(OnOrdersCompletedCoroutine()); 
        }
    }

    private IEnumerator OnOrdersCompletedCoroutine()
    {
        while (LevelController.ActiveItems.Count > 0)
        {
            yield return null;
        }

        if (levelController.gameOverType == LevelController.GameOverType.None)
        {
            levelController.BreakBonuses();
            yield return new WaitForSeconds(0.5f);
            ScriptText levelCompletedText = Instantiate(finalTextPrefab) as ScriptText;
            levelCompletedText.Text = LanguageManager.Instance.GetTextValue("Game.LevelCompleted");
            // The order bar is hidden as soon as the completed text appears. The bonus wave then
            // starts when the text reaches On.
            levelController.OrderBar.Hide();

            levelCompletedText.OnStateChanged += (ScriptText sender1) =>
            {
                if (sender1.CurrentState == ScriptText.State.On)
                {
                    StartFinalBonus();
                }
            };
        }
    }

    private IEnumerator ShowFailedText(string localizedKey, float delay = 0f)
    {
        // The wait is skipped for a delay of 0 or less, so OnLivesLost shows its text on the same
        // frame.
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        ScriptText failedText = Instantiate(finalTextPrefab) as ScriptText;
        failedText.LocalizedKey = localizedKey;
        failedText.OnStateChanged += OnFailedTextStatusChanged;
    }

    private void OnFailedTextStatusChanged(ScriptText sender)
    {
        // The final dialog starts only once the failure text is fully On.
        if (sender.CurrentState == ScriptText.State.On)
        {
            StartCoroutine(ShowFinalDialog());
        }
    }


    private IEnumerator ShowBonusText()
    {
        while (LevelController.ActiveItems.Count > 0)
        {
            yield return null;
        }

        switch (levelController.LevelMode)
        {
            case LevelController.ModeType.Lives:
                if (levelController.Lifebar.Lives > 0)
                {
                    levelController.Lifebar.OnBonus += OnFinalBonus;
                    ScriptText bonusText = Instantiate(finalTextPrefab, Vector3.zero, Quaternion.identity) as ScriptText;
                    bonusText.LocalizedKey = "Game.FinalText.BonusNoWaste";

                    yield return new WaitForSeconds(1.0f);
                    levelController.Lifebar.ShowNoWasteBonus(null);

                    while (bonusText != null)
                    {
                        yield return null;
                    }
                    yield return new WaitForSeconds(levelController.Lifebar.Lives * 0.8f - 0.7f);
                }
                break;

            case LevelController.ModeType.Time:
                break;

            case LevelController.ModeType.Energy:
                break;

            case LevelController.ModeType.Ingredients:
                break;
            case LevelController.ModeType.Order:
                break;
        }

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(ShowFinalDialog());
    }


    private void OnFinalBonus(object sender, int score)
    {
        // The bonus goes into both Score and BonusScore, so both totals include it in analytics.
        levelController.ScoreBar.Score += score;
        levelController.ScoreBar.BonusScore += score;
    }


    private IEnumerator ShowFinalDialog()
    {
        // Waits until no cut pieces (ScriptModelCut) remain, plus one more second, so the dialog
        // does not cover pieces that are still falling.
        while (FindObjectOfType<ScriptModelCut>() != null)
        {
            yield return null;
        }
        yield return new WaitForSeconds(1f);

        // Blades stay off from here on. Only the continue and pause resume paths turn them back
        // on.
        disableBlades = true;

        // Any game-over type other than None is treated as a failure. It costs a life and
        // is logged with the bomb reason.
        if (levelController.gameOverType != LevelController.GameOverType.None)
        {
            // Every game over here costs a life and is logged as "bomb", with "irrelevant" in
            // place of the video flag, and the failed dialog shows the NoBomb cook.
            Achievement.Increment("ACHIEVEMENT_ID_RESIST_MASTER", 1);
            PlayerData.RemoveLife(levelNumber);

            Analytics.LogLevelResult(levelNumber, PlayerData.GetTryCharge(levelNumber), levelController.continue_used, false, "irrelevant",
                                     levelController.ScoreBar.Score, levelController.ScoreBar.BonusScore, bonusIngredientsCount, 
                                     comboCount, wrongHits, bombHits, blitzEffect.MaxChain, blitzEffect.ChainStartCount, criticalCount,
									levelController.GetVirtualLeaderboardPosition(), "bomb", GetPercOfIssue());

            levelFailedDialog.InitCook(new [] { ScriptCook.Type.NoBomb });
            ShowLevelFailedDialog();
        }
        else
        {
            pauseButton.Hide();
            // Without a game over, only these four modes choose a dialog. Target always counts as
            // completed. The other three each compare one result (score against target, orders
            // done, lives left) to pick the expired dialog or the completed one.
            switch (levelController.LevelMode)
            {
                case LevelController.ModeType.Target:
                    ShowLevelCompletedDialog();
                    break;

                case LevelController.ModeType.Count:
                    // For example, a score of 900 against a target of 1000 shows the
                    // out-of-ingredients dialog with the target as text, while 1000 or more
                    // completes the level.
                    if (levelController.ScoreBar.Score < levelController.ScoreTarget)
                    {
                        panel.ShowPanel(); 
                        ShowOutOfIngredientsDialog();
                    }
                    else
                    {
                        ShowLevelCompletedDialog();
                    }
                    break;

                case LevelController.ModeType.OrderByCount:
                    if (!levelController.OrderBar.isCompletedAll)
                    {
                        panel.ShowPanel();
                        ShowOrderFailedDialog();
                    }
                    else
                    {
                        ShowLevelCompletedDialog();
                    }

                    break;

                case LevelController.ModeType.LivesByCount:
                    if (levelController.Lifebar.Lives <= 0)
                    {
                        panel.ShowPanel(); 
                        ShowLivesLostDialog();
                    }
                    else
                    {
                        ShowLevelCompletedDialog();
                    }
                    break;
            }
        }

        // These increments run after the dialog is chosen, whatever the outcome. ALL_ROUND and
        // CHOP_MASTER both receive comboCount.
        Achievement.Increment("ACHIEVEMENT_ID_ALL_ROUND", comboCount);
        Achievement.Increment("ACHIEVEMENT_ID_CHOP_MASTER", comboCount);
        Achievement.Increment("ACHIEVEMENT_ID_DOUBLECHOP_MASTER", combo5Count);
        Achievement.Increment("ACHIEVEMENT_ID_AUBERFREEZE_MASTER", freezeCount);
        Achievement.Increment("ACHIEVEMENT_ID_AUBERDOUBLE_MASTER", doubleCount);
        Achievement.Increment("ACHIEVEMENT_ID_AUBERFREE_MASTER", freedomCount);
        Achievement.Increment("ACHIEVEMENT_ID_PUMPKIN_MASTER", pumpkinCount);
        Achievement.Increment("ACHIEVEMENT_ID_FIRE_MASTER", oliveCut);
        Achievement.Increment("ACHIEVEMENT_ID_MONEY_MASTER", moneyBagCount);
    }

    /// <summary>
    /// The out-of-ingredients variant passes the score target as text. The lives-lost and
    /// orders-failed variants below pass an empty string.
    /// </summary>
    private void ShowOutOfIngredientsDialog()
    {
        (expiredDialog as ExpiredDialog).Init(ExpiredDialog.DialogType.OutOfIngredients, levelController.ScoreTarget.ToString());
        expiredDialog.ShowDialog();
    }

    private void ShowLivesLostDialog()
    {
        (expiredDialog as ExpiredDialog).Init(ExpiredDialog.DialogType.IngredientsFall, string.Empty);
        expiredDialog.ShowDialog();
    }

    private void ShowOrderFailedDialog()
    {
        (expiredDialog as ExpiredDialog).Init(ExpiredDialog.DialogType.Orders, string.Empty);
        expiredDialog.ShowDialog();
    }

    private void ShowLevelCompletedDialog()
    {
        // Rewards are computed before SetScore below. PlayerData.scores therefore still holds the
        // previous best when YouPassedPaolo is checked.
        List<LevelCompletedDialog.RewardType> rewardList = GetRewardList();

        levelController.HideBars();
        friendListArea.Init(levelNumber);

        // The cook is moved to the origin and put into its result pose. When it reaches On,
        // AnimEndLevel starts the friend list animation.
        tutorialKuchar.transform.localPosition = Vector3.zero;
        tutorialKuchar.Init(ScriptCook.Type.Result, 490, false);

        (levelCompletedDialog as LevelCompletedDialog).Init((levelController.ScoreBar.Score < PlayerData.GetTopPlayer(levelNumber).GetScoreByLevel(levelNumber)),
                                                            (levelNumber > PlayerData.scores.Count));

        foreach (LevelCompletedDialog.RewardType reward in rewardList)
        {
            (levelCompletedDialog as LevelCompletedDialog).AddReward(reward);
        }

        tutorialKuchar.ShowCook(null);

        dimm.Show(0.5f);


        // This subscription is added after ShowCook was called. The handler runs only if the cook
        // reaches On after this point.
        tutorialKuchar.OnStatusChanged += (ScriptCook cooksender) =>
        {
            if (cooksender.CurrentState == ScriptCook.State.On)
            {
                StartCoroutine(AnimEndLevel());
            }
        };

        // Level 0 is never logged or saved. For other levels the result is logged first, and then
        // the score is stored, the life timer is reset and the player data is saved.
        if (levelNumber > 0)
        {
            int chargeCount = PlayerData.GetTryCharge(levelNumber);
            Analytics.LogLevelResult(levelNumber, chargeCount, levelController.continue_used, true, (expiredDialog as ExpiredDialog).hasVideo,
                                     levelController.ScoreBar.Score, levelController.ScoreBar.BonusScore, bonusIngredientsCount, 
                                     comboCount, wrongHits, bombHits, blitzEffect.MaxChain, blitzEffect.ChainStartCount, criticalCount,
									levelController.GetVirtualLeaderboardPosition(), string.Empty, GetPercOfIssue(), rewardList, (levelCompletedDialog as LevelCompletedDialog).GetTotalReward());

            PlayerData.SetScore(levelNumber, levelController.ScoreBar.Score);

            PlayerData.ResetLifeTimeBefore();

            PlayerData.Save();
        }
    }

    private IEnumerator AnimEndLevel()
    {
        // Waits about one second of scaled game time. A click, touch or Escape that sets
        // skipFinalAnimation ends the wait early.
        float t = 0;

        while (t < 1)
        {
            yield return null;
            if (skipFinalAnimation)
            {
                break;
            }
            t += Time.deltaTime;
        }

        // OnAreaStatusChange removes itself once the friend list reaches On, so its position
        // animation starts only once.
        friendListArea.OnStatusChanged += OnAreaStatusChange;
        friendListArea.Show();
    }

    private void OnAreaStatusChange(Area areasender)
    {
        if (areasender.CurrentState == Area.State.On)
        {
            friendListArea.OnStatusChanged -= OnAreaStatusChange;

            // When the ranking animation ends, the completed dialog and the panel are shown. If
            // the cook is already On this happens now, otherwise it happens when the cook gets
            // there. Then the cook plays the cup animation, the no-cup animation or hides,
            // depending on the result.
            friendListArea.OnAnimationEnded += (FriendListArea.PositionResultChange animationResult) =>
            {
                if (tutorialKuchar.CurrentState != ScriptCook.State.On)
                {
                    tutorialKuchar.OnStatusChanged += (ScriptCook sender) =>
                    {
                        if (sender.CurrentState == ScriptCook.State.On)
                        {
                            levelCompletedDialog.ShowDialog();
                            panel.ShowPanel();
                        }
                    };
                }
                else
                {
                    levelCompletedDialog.ShowDialog();
                    panel.ShowPanel();
                }

                // Only a Cup result plays the confetti, the firework sound and the applause.
                if (animationResult == FriendListArea.PositionResultChange.Cup)
                {
                    tutorialKuchar.StartCupAnimation(true);
                    confety.Play();
                    ScriptAudio.PlaySound(fireworkSound);
                    ScriptAudio.PlaySound(applauseSound);
                }
                else if (animationResult == FriendListArea.PositionResultChange.NoCup)
                {
                    tutorialKuchar.StartCupAnimation(false);
                }
                else if (animationResult == FriendListArea.PositionResultChange.None)
                {
                    tutorialKuchar.HideCook();
                }
            };
            friendListArea.StartChangePositionAnimation(levelController.ScoreBar.Score);
        }
    }

    private List<LevelCompletedDialog.RewardType> GetRewardList()
    {
        // Collects candidate rewards, mostly one per tier, then sorts them by value and trims the
        // list to three. Entries tied with the third value are removed at random. Fewer than three
        // candidates are padded with None.
        List<LevelCompletedDialog.RewardType> rewardList = new List<LevelCompletedDialog.RewardType>();

        // Social rewards apply only when the player is not the top player. The trophy needs
        // FB.IsLoggedIn and a score at least equal to the top score.
        if (!PlayerData.IsTopPlayer(levelNumber))
        {
            Friend topPlayer = PlayerData.GetTopPlayer(levelNumber);
            int topScore = topPlayer.GetScoreByLevel(levelNumber);

            if (FB.IsLoggedIn && (levelController.ScoreBar.Score >= topScore))
            {
                rewardList.Add(LevelCompletedDialog.RewardType.TheTrophyIsYours);
            }

            // The first check protects the index: with fewer saved scores than the level number,
            // this level has none yet, and scores[levelNumber - 1] is not read.
            if ((PlayerData.scores.Count < levelNumber) || (PlayerData.scores[levelNumber - 1] < levelController.GetScoreTarget3()))
            {
                if (levelController.ScoreBar.Score >= levelController.GetScoreTarget3())
                {
                    rewardList.Add(LevelCompletedDialog.RewardType.YouPassedPaolo);
                }
            }
        }

        // For example, 13 cut out of 20 is 0.65, which gives MoreThanSliced65. With a TotalItems
        // of 0, any cut count meets the first check and gives AllSliced.
        if (totalItemsCut >= levelController.TotalItems)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.AllSliced);
        }
        else if ((float)totalItemsCut / (float)levelController.TotalItems >= 0.65)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.MoreThanSliced65);
        }
        else if (levelController.LevelMode == LevelController.ModeType.OrderByCount)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.DeliciousPizzas);
        }
        else
            rewardList.Add(LevelCompletedDialog.RewardType.YouPassedTheLevel);

        // Bonus wave tiers: 35 or more, 25 to 34, 15 to 24, and 1 to 14. An empty wave gives
        // NoBonusWave except in Target mode, which adds nothing.
        if (bonusIngredientsCount >= 35)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.BonusWaveMaster);
        }
        else if (bonusIngredientsCount >= 25)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.InBonusWave25);
        }
        else if (bonusIngredientsCount >= 15)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.InBonusWave15);
        }
        else if (bonusIngredientsCount > 0)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.TinyBonusWave);
        }
        else if (levelController.LevelMode != LevelController.ModeType.Target)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.NoBonusWave);
        }

        // Wrong-fruit hits matter only in OrderByCount: 3 or more gives TrashMaster, 0 gives
        // NoRottenFruitHit, and 1 or 2 gives nothing.
        if (levelController.LevelMode == LevelController.ModeType.OrderByCount)
        {
            if (wrongHits >= 3)
            {
                rewardList.Add(LevelCompletedDialog.RewardType.TrashMaster);
            }
            else if (wrongHits == 0)
            {
                rewardList.Add(LevelCompletedDialog.RewardType.NoRottenFruitHit);
            }
        }

        // Tiers on the number of combos made. Exactly one tier is always added, with NoCombo when
        // comboCount is 0.
        if (comboCount >= 30)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.MadeCombos30);
        }
        else if (comboCount >= 25)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.MadeCombos25);
        }
        else if (comboCount >= 20)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.MadeCombos20);
        }
        else if (comboCount >= 15)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.MadeCombos15);
        }
        else if (comboCount >= 10)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.MadeCombos10);
        }
        else if (comboCount >= 5)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.MadeCombos5);
        }
        else if (comboCount >= 1)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.AfewGoodCombos);
        }
        else
        {
            rewardList.Add(LevelCompletedDialog.RewardType.NoCombo);
        }

        // Tiers on the largest single combo, from 3 up to 11 or more. A best combo under 3 adds
        // nothing.
        if (maxCombo >= 11)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ComboX11);
        }
        else if (maxCombo >= 10)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ComboX10);
        }
        else if (maxCombo >= 9)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ComboX9);
        }
        else if (maxCombo >= 8)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ComboX8);
        }
        else if (maxCombo >= 7)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ComboX7);
        }
        else if (maxCombo >= 6)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ComboX6);
        }
        else if (maxCombo >= 5)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ComboX5);
        }
        else if (maxCombo >= 4)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ComboX4);
        }
        else if (maxCombo >= 3)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ComboX3);
        }

        // Chain starts: 3 or more gives ChainStartedX3, and 1 or 2 gives ComboChain.
        if (blitzEffect.ChainStartCount >= 3)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ChainStartedX3);
        }
        else if (blitzEffect.ChainStartCount > 0)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ComboChain);
        }

        // Given when at least one continue was bought with a video on the expired dialog.
        if ((expiredDialog as ExpiredDialog).PlayOnVideoCounter > 0)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.VideoStar);
        }

        if (burnedModelHit >= 10)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.BurnedIngredientsHit10);
        }

        // Ice-cube hits: 20 or more, or 15 to 19. Fewer add nothing.
        if (freezedModelHit >= 20)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.IceCubesHit20);
        }
        else if (freezedModelHit >= 15)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.IceCubesHit15);
        }

        // Money bag rewards are considered only when the sword has the Money feature, and then one
        // tier is always added, down to NoMoneyBag at 0.
        if (SwordController.GetSword().HasFeature(SwordController.Type.Money))
        {
            if (moneyBagCount >= 5)
            {
                rewardList.Add(LevelCompletedDialog.RewardType.FiveMoneyBags);
            }
            else if (moneyBagCount >= 3)
            {
                rewardList.Add(LevelCompletedDialog.RewardType.ThreeMoneyBags);
            }
            else if (moneyBagCount >= 2)
            {
                rewardList.Add(LevelCompletedDialog.RewardType.TwoMoneyBags);
            }
            else if (moneyBagCount >= 1)
            {
                rewardList.Add(LevelCompletedDialog.RewardType.OneMoneyBag);
            }
            else
            {
                rewardList.Add(LevelCompletedDialog.RewardType.NoMoneyBag);
            }
        }

        // Tiers on the longest chain, from 3 to 6 or more.
        if (blitzEffect.MaxChain >= 6)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ExtremeChain);
        }
        else if (blitzEffect.MaxChain >= 5)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.UltraChain);
        }
        else if (blitzEffect.MaxChain >= 4)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.GigaChain);
        }
        else if (blitzEffect.MaxChain >= 3)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.MegaChain);
        }

        if (blitzEffect.ChainLostCounter >= 2)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ChainLoser);
        }

        if (blitzEffect.ExtremeChainCount >= 2)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ExtremeChains2);
        }

        // NoBombHit needs the level to contain bombs, so a level without bombs never earns it.
        if ((levelController.BombCount > 0) && (bombHits == 0))
        {
            rewardList.Add(LevelCompletedDialog.RewardType.NoBombHit);
        }

        // Given when the sword has the Deflect feature and every deflect has been used, leaving
        // the count at 0.
        if (SwordController.GetSword().HasFeature(SwordController.Type.Deflect) && (levelController.BombDeflectCount == 0))
        {
            rewardList.Add(LevelCompletedDialog.RewardType.AllDeflectsUsed);
        }

        // The three-at-once flag takes priority. Any of the pair flags gives TwoEggplantsAtOnce
        // instead.
        if (FreezeFreedomDoubleAtOnce)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ThreeEggplantsAtOnce);
        }
        else if (FreezeDoubleAtOnce || FreezeFreedomAtOnce || FreedomDoubleAtOnce)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.TwoEggplantsAtOnce);
        }

        // Each kind is checked on its own, so two kinds with 2 cuts each add
        // TwoEggplantsOfSameKind twice.
        if (freezeCount >= 3)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ThreeFreezes);
        }
        else if (freezeCount >= 2)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.TwoEggplantsOfSameKind);
        }

        if (freedomCount >= 3)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ThreeFreedoms);
        }
        else if (freedomCount >= 2)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.TwoEggplantsOfSameKind);
        }

        if (doubleCount >= 3)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.ThreeDoubles);
        }
        else if (doubleCount >= 2)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.TwoEggplantsOfSameKind);
        }

        // All three kinds gives AllThreeEggplants. A total of exactly two adds nothing here, and a
        // total of one gives OnlyOneBonusEggplant. Otherwise NoBonusEggplant is added when the
        // sword has the Freeze feature.
        if ((freezeCount >= 1) && (freedomCount >= 1) && (doubleCount >= 1))
        {
            rewardList.Add(LevelCompletedDialog.RewardType.AllThreeEggplants);
        }
		else if (freezeCount + freedomCount + doubleCount == 2)
		{
		}
		else if (freezeCount + freedomCount + doubleCount == 1)
		{
			rewardList.Add(LevelCompletedDialog.RewardType.OnlyOneBonusEggplant);
		}
		else if (SwordController.GetSword().HasFeature(SwordController.Type.Freeze))
		{
			rewardList.Add(LevelCompletedDialog.RewardType.NoBonusEggplant);
		}

        if (pumpkinCount >= 4)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.PumpkinBombs4);
        }

        // Requires a non-empty bonus wave that was cut completely. The cut count is then written
        // as this reward's value, which changes its place in the sort below.
        if ((bonusIngredientsCount > 0) && (bonusIngredientsCut >= bonusIngredientsCount))
        {
            rewardList.Add(LevelCompletedDialog.RewardType.WholeBonusWaveSliced);
            // Same value override as WholeBonusWaveSliced, here set to the number of olives cut.
            LevelCompletedDialog.SetRewardByType(LevelCompletedDialog.RewardType.WholeBonusWaveSliced, bonusIngredientsCut);
        }

        if ((levelController.OliveCount > 0) && (oliveCut >= levelController.OliveCount))
        {
            rewardList.Add(LevelCompletedDialog.RewardType.OliveKiller);
            LevelCompletedDialog.SetRewardByType(LevelCompletedDialog.RewardType.OliveKiller, oliveCut);
        }
        // The comparer subtracts a's value from b's, so the list is sorted from the highest value
        // to the lowest.
        rewardList.Sort((LevelCompletedDialog.RewardType a, LevelCompletedDialog.RewardType b) => LevelCompletedDialog.GetRewardByType(b) - LevelCompletedDialog.GetRewardByType(a));

        // The padding guarantees that index 2 exists for the tie handling below.
        while (rewardList.Count < 3)
        {
            rewardList.Add(LevelCompletedDialog.RewardType.None);
        }

        // For example, sorted values [50, 30, 20, 20, 20, 10] give min 20, firstMinIndex 2 and
        // lastMinIndex 5. The 10 is dropped, and then two of the three 20s are removed at random,
        // leaving [50, 30, 20].
        int min = LevelCompletedDialog.GetRewardByType(rewardList[2]);
        int firstMinIndex = 0;
        int lastMinIndex = rewardList.Count;

        // Entries above min move firstMinIndex past them, and entries equal to min extend
        // lastMinIndex. The first lower value ends the scan, because the list is sorted.
        for (int i = 0; i < rewardList.Count; i++)
        {
            if (LevelCompletedDialog.GetRewardByType(rewardList[i]) > min)
            {
                firstMinIndex = i + 1;
            }
            else if (LevelCompletedDialog.GetRewardByType(rewardList[i]) < min)
            {
                break;
            }
            else
            {
                lastMinIndex = i + 1;
            }
        }

        rewardList.RemoveRange(lastMinIndex, rewardList.Count - lastMinIndex);

        // Removals happen only at or after firstMinIndex, so higher-valued rewards are always
        // kept, and which of the tied rewards stays varies from run to run.
        while (rewardList.Count > 3)
        {
            rewardList.RemoveAt(UnityEngine.Random.Range(firstMinIndex, rewardList.Count));
        }

        return rewardList;
    }

    private float GetPercOfIssue()
    {
        // Only the Order mode returns a real value, taken from the order bar. Every other mode
        // reports 0 to analytics.
        switch (levelController.LevelMode)
        {
            case LevelController.ModeType.Ingredients:
                return 0f;

            case LevelController.ModeType.Time:
            case LevelController.ModeType.Lives:
                return 0f;

            case LevelController.ModeType.Energy:
                return 0f;

            case LevelController.ModeType.Order:
                return levelController.OrderBar.GetPercOfIssue();

            default:
                return 0f;
        }
    }

    private IEnumerator Start()
    {
        // The editor, desktop and web player platforms count as having a mouse and keyboard.
        bMousePresent = Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.LinuxPlayer ||
            Application.platform == RuntimePlatform.OSXWebPlayer ||
            Application.platform == RuntimePlatform.WindowsWebPlayer;

        // Keyboard follows mouse, and touch is the opposite of mouse.
        bKeyboardPresent = bMousePresent;
        bTouchesPresent = !bMousePresent;

        ScriptAudio.PlaySound(StartGameSound);
        ScriptAudio.PlayMusic(music);

        // The dialogs and panels stay active through the first frame and are deactivated after it.
        yield return null;

        popupDialog.gameObject.SetActive(false);
        levelCompletedDialog.gameObject.SetActive(false);
        levelFailedDialog.gameObject.SetActive(false);
        expiredDialog.gameObject.SetActive(false);
        friendListArea.gameObject.SetActive(false);
        panel.gameObject.SetActive(false);

        pauseDialog.gameObject.SetActive(false);
        // The first-level tutorial starts with blades off. TutorialCoroutine turns them back on
        // when the tutorial item is paused.
        if ((levelNumber == PlayerData.currentLevel) && (levelNumber == 1))
        {
            disableBlades = true;
        }

        // The intro animation must finish before the Go text and Resume, so the level stays paused
        // until then.
        ShowStartAnimation();

        // The pause button's collider stays off until ShowGoAnimation turns it on.
        pauseButton.collider.enabled = false;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Runs when the app is sent to the background. It pauses the game only when no ad or video
        // is on screen, no dialog is open and the cook is hidden.
        if (pauseStatus)
        {
			if (!VideoButton.VideoOnScreen && !HZOnScreen)
            {
                Dialog dialog = Dialog.GetActiveDialog();
                if ((dialog == null) && (!tutorialKuchar.gameObject.activeSelf))
                {
                    Pause();
                }
            }
        }
    }

    private void ShowStartAnimation()
    {
        // Target and Count show the score bar, Lives and LivesByCount show the life bar, and Order
        // and OrderByCount show the order bar. Each bar calls OnStartAnimationFinished when its
        // intro ends.
        switch (levelController.LevelMode)
        {
            case LevelController.ModeType.Target:
                levelController.ScoreBar.Show(OnStartAnimationFinished);
                break;

            case LevelController.ModeType.Count:
                levelController.ScoreBar.Show(OnStartAnimationFinished);
                break;

            case LevelController.ModeType.Time:

                break;

            case LevelController.ModeType.Lives:
            case LevelController.ModeType.LivesByCount:
                levelController.Lifebar.Show(OnStartAnimationFinished);
                break;

            case LevelController.ModeType.Energy:
                break;

            case LevelController.ModeType.Ingredients:
                break;
            case LevelController.ModeType.Order:
            case LevelController.ModeType.OrderByCount:
                levelController.OrderBar.Show(OnStartAnimationFinished);
                break;
        }
    }

    private void OnStartAnimationFinished()
    {
        // Tutorials show only when this level is the player's current level. Every matching entry
        // adds a bubble to the one cook, and the last Init decides the pose.
        bool hasTutorial = false;

        foreach (Tutorial tutorial in TutorialController.tutorialGame)
        {
            if ((levelNumber == tutorial.Level) && (PlayerData.currentLevel == levelNumber))
            {
                tutorialKuchar.Init(tutorial.CookType, tutorial.PosX, tutorial.Flip);
                tutorialKuchar.AddBubble(tutorial.Text, tutorial.icons);
                hasTutorial = true;
            }
        }

        // With a tutorial, the Go text waits until the cook is fully On. Without one, it starts at
        // once.
        if (hasTutorial)
        {
            tutorialKuchar.ShowCook((ScriptCook sender) =>
            {
                if (sender.CurrentState == ScriptCook.State.On)
                {
                    ShowGoAnimation();
                }
            });
        }
        else
        {
            ShowGoAnimation(); 
        }
    }

    private void ShowGoAnimation()
    {
        ScriptText goText = Instantiate(goTextPrefab) as ScriptText;
        goText.OnStateChanged += OnGoTextStatusChanged;
        // The pause button becomes clickable as the Go text appears. Before that, Start keeps its
        // collider off.
        pauseButton.collider.enabled = true;
    }

    private void OnGoTextStatusChanged(ScriptText sender)
    {
        if (sender.CurrentState == ScriptText.State.On)
        {
            // Play resumes only when the Go text reaches On, and the tutorial coroutine starts in
            // the same step.
            levelController.Resume();
            StartCoroutine(TutorialCoroutine());
        }
    }

    void Update()
    {
        if (bKeyboardPresent)
            HandleKeyboard();
        if (bMousePresent)
            HandleMouse();
        if (bTouchesPresent)
            HandleTouches();

        // Escape, in order of priority: with no dialog open, it hides a non-Trash cook, else
        // closes an open sword panel, else pauses an unfinished level. With a dialog open, it
        // skips the final animation or presses that dialog's close.
        if (!HZOnScreen && !VideoButton.VideoOnScreen &&Input.GetKeyDown(KeyCode.Escape))
        {
            Dialog activeDialog = Dialog.GetActiveDialog();
            if (activeDialog == null)
            {
                if ((tutorialKuchar.gameObject.activeSelf) && (tutorialKuchar.CookType != ScriptCook.Type.Trash))
                {
                    tutorialKuchar.HideCook();
                }
                else
                {
                    SwordPanel panel = FindObjectOfType<SwordPanel>();
                    if (panel != null)
                    {
                        panel.Hide();
                    }
                    else
                    {
                        if (!levelController.isLevelFinished)
                        {
            			    Pause();
                        }
                    }
                }
            }
            else
            {
                if ((levelCompletedDialog as LevelCompletedDialog).isFinalAnim)
                {
                    skipFinalAnimation = true;
                    (levelCompletedDialog as LevelCompletedDialog).SkipAnimation();
                }
                else
                {
                    activeDialog.OnClosePressed();
                }
            }
        }

        // Time.timeScale is rewritten every frame unless the pause dialog is active, so any other
        // change made to it during play lasts only one frame. The freeze effect's scale is used
        // alone while it is active, and the blitz delta is added otherwise.
        if (!pauseDialog.gameObject.activeSelf)
        {
            if (levelController.bonusFreezeEffect.gameObject.activeSelf)
            {
                Time.timeScale = levelController.bonusFreezeEffect.TimeScale;
            }
            else
            {
                Time.timeScale = levelController.bonusFreezeEffect.TimeScale + blitzEffect.DeltaTimescale;
            }
        }
    }

    private void Pause()
    {
        // The bomb fuse sounds are paused so they are silent under the pause dialog.
        // OnPauseDialogHide plays them again on Close.
        foreach (ScriptModel model in LevelController.ActiveItems)
        {
            if (model.isBomb)
            {
                model.GetComponent<AudioSource>().Pause();
            }
        }
	    pauseDialog.ShowDialog();
		pauseButton.Hide();
        disableBlades = true;
    }
	
    void HandleKeyboard()
    {
    }

    void HandleMouse()
    {
        // A press first skips the final animation if one is running. It can then also start a
        // blade, unless blades are disabled.
        if (Input.GetMouseButtonDown(0))
        {
            if ((levelCompletedDialog as LevelCompletedDialog).isFinalAnim)
            {
                skipFinalAnimation = true;
                (levelCompletedDialog as LevelCompletedDialog).SkipAnimation();
            }

            if (!disableBlades)
            {
                StartCoroutine(BladeController());
            }
        }
    }

    void HandleTouches()
    {
        // Each new finger starts its own blade coroutine, which follows that finger by fingerId.
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);

            if (touch.phase == TouchPhase.Began)
            {
                if ((levelCompletedDialog as LevelCompletedDialog).isFinalAnim)
                {
                    skipFinalAnimation = true;
                    (levelCompletedDialog as LevelCompletedDialog).SkipAnimation();
                }

                if (!disableBlades)
                {
                    StartCoroutine(BladeController(touch));
                }
            }
        }
    }

    private IEnumerator BladeController()
    {
        // Blades are placed 10 units along the camera ray through the pointer.
        Vector3 position = Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(10f);

        ScriptBlade blade_script = Instantiate(bladePrefab, position, Quaternion.identity) as ScriptBlade;
        blade_script.OnCombo += OnCombo;
        blade_script.OnModelHit += OnModelHit;
        blade_script.OnFeatureHit += OnFeatureHit;
        // The loop yields before each move, moves the blade, and then stops on disabled blades or
        // an interrupted blade. Otherwise it continues while the mouse button is held.
        do
        {
            yield return null;

            position = Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(10f);

            blade_script.MoveTo(position);

            if (disableBlades)
            {
                break;
            }

            if (blade_script.isInterrupted)
            {
                break;
            }
        } 
        while (Input.GetMouseButton(0));

        // Emissions stop at once, and the object is destroyed one second later.
        blade_script.DisableAllEmissions();
        Destroy(blade_script.gameObject, 1);
    }

    private IEnumerator BladeController(Touch pTouch)
    {
        Vector3 position = Camera.main.ScreenPointToRay(pTouch.position).GetPoint(10f);

        ScriptBlade blade_script = Instantiate(bladePrefab, position, Quaternion.identity) as ScriptBlade;
        blade_script.OnCombo += OnCombo;
        blade_script.OnModelHit += OnModelHit;
        blade_script.OnFeatureHit += OnFeatureHit;
        do
        {
            yield return null;

            // The touch struct is a copy taken at the start, so each frame the finger is looked up
            // again by fingerId. If it is no longer present, the loop ends without moving the
            // blade.
            bool bBreak = true;
            foreach (Touch touch in Input.touches)
            {
                if (touch.fingerId == pTouch.fingerId)
                {
                    bBreak = false;
                    pTouch = touch;
                    break;
                }
            }
            if (bBreak)
            {
                break;
            }

            position = Camera.main.ScreenPointToRay(pTouch.position).GetPoint(10f);

            blade_script.MoveTo(position);

            if (disableBlades)
            {
                break;
            }

            if (blade_script.isInterrupted)
            {
                break;
            }
        } 
        while ((pTouch.phase != TouchPhase.Canceled) && (pTouch.phase != TouchPhase.Ended));

        blade_script.DisableAllEmissions();
        Destroy(blade_script.gameObject, 1);
    }


    private void OnModelHit(ScriptBlade sender, ScriptModel modelScript)
    {
        // The checks run in order: bomb, then burned, then frozen, then the rest. Burned and
        // frozen hits are only counted and add no score.
        if (modelScript.isBomb)
        {
            VibrationManager.Vibrate(200);
            bombHits++;

            // A deflect uses up one charge, and the text shows the count that remains. For
            // example, 2 charges show 1. Only a hit with no charge left ends the game.
            if (levelController.BombDeflectCount > 0)
            {
                textController.CreateDeflectText(modelScript.transform.position, --levelController.BombDeflectCount);
            }
            else
            {
                // All bonus effects and the chain are stopped before GameOver(BombCut), and then
                // the remaining items are cleared.
                levelController.bonusDoubleEffect.gameObject.SetActive(false);
                levelController.bonusFreezeEffect.Finish();
                levelController.bonusFreedomEffect.Finish();
                blitzEffect.Break();
                levelController.GameOver(LevelController.GameOverType.BombCut);
                ScriptScreenFlash flash = Instantiate(screenFlashPrefab) as ScriptScreenFlash;
                flash.Flash(Color.white, 0.17f, 0.6f);
                cameraShake.Shake(20, 0.6f);
                levelController.Background.Disperse(0.6f, 1);
                levelController.ClearItems();
            }
        }
        else if (modelScript.isBurned)
        {
            burnedModelHit++;
        }
        else if (modelScript.isFreezed)
        {
            freezedModelHit++;
        }
        else
        {
            // Balloons return early, so they add no score, no order progress and no counters.
            if (modelScript.ItemType == FormationItem.ItemType.Balloon)
            {
                return;
            }
            else if (modelScript.isFruit)
            {
                // A fruit counts as a wrong hit only while orders are unfinished and the current
                // order is not yet complete.
                if (!levelController.OrderBar.isCompletedAll && !levelController.OrderBar.CurrentOrder.isCompleted)
                {
                    VibrationManager.Vibrate(200);
                    wrongHits++;
                    levelController.Pause();
                    levelController.ClearItems();
                    ScriptScreenFlash flash = Instantiate(screenFlashPrefab) as ScriptScreenFlash;
                    flash.Flash(Color.white, 0.17f, 0.6f, () =>
                        {
                            // In OrderByCount the fruit still goes into the order before the order
                            // is reset. For levels 5 and 6, ResetOrder gets a true flag. Play
                            // resumes only in the callback.
                            if ((levelController.LevelMode == LevelController.ModeType.OrderByCount) && !levelController.OrderBar.CurrentOrder.isCompleted)
                            {
                                levelController.OrderBar.TakeIn(modelScript.ItemType);
                                levelController.OrderBar.ResetOrder(() =>
                                {
                                    levelController.Resume();
                                }, (levelNumber == 5) || (levelNumber == 6)); 
                            }
                            else
                            {
                                levelController.Resume();                            
                            }

                        });
                }
            }
            else
            {
                // The bonus-type effects run first. Every item reaching this branch, bonus or not,
                // then adds ScorePerItem below.
                switch (modelScript.BonusType)
                {
                    case FormationItem.BonusType.DragonEgg:
                        levelController.ThrowSpringWave(); 
                        break;

                    case FormationItem.BonusType.MoneyBag:
                        moneyBagCount++;
                        if (SwordController.GetSword().HasFeature(SwordController.Type.Money))
                        {
                            int addingMoney = SwordController.GetSword().GetFeature(SwordController.Type.Money).GetIntValue();
                            PlayerData.AddMoney(addingMoney);
                            textController.CreateCoinsText(modelScript.transform.position, addingMoney);
                        }
                        break;

                    case FormationItem.BonusType.Pumpkin:
                        int sliceCount = 0;
                        pumpkinCount++;
                        // Loops over a copy of ActiveItems, so the items can change during the
                        // recursive hits without breaking the loop. In OrderByCount only items in
                        // the order, or bonus items, are cut.
                        foreach (ScriptModel model in LevelController.ActiveItems.ToArray())
                        {
                            if ((!model.isBomb) && (!model.isFruit) && (model.ItemType != FormationItem.ItemType.Balloon) && (model.canSlice))
                            {
                                if ((levelController.LevelMode != LevelController.ModeType.OrderByCount) 
                                    || levelController.OrderBar.Contain(model.ItemType) || model.isBonus)
                                {
                                    model.Cut(Vector3.zero, 0);
                                    // Other pumpkins are cut but not passed back into OnModelHit,
                                    // which stops one pumpkin from setting off another.
                                    if (model.BonusType != FormationItem.BonusType.Pumpkin)
                                    {
                                        OnModelHit(sender, model);    
                                    }
                                    sliceCount++;
                                }
                            }
                        }
                        // A combo is counted only for 3 or more slices. For example, 4 slices
                        // count as one combo of 4.
                        if (sliceCount > 2)
                        {
                            OnCombo(modelScript.transform.position, sliceCount);
                        }
                        break;

                    // The pair and triple flags are checked against the effects that are already
                    // active when this bonus is cut. Freedom and Double below follow the same
                    // rule.
                    case FormationItem.BonusType.Freeze:
                        freezeCount++;
                        ScriptBlade.DefaultType = ScriptBlade.BladeType.Freeze;
                        levelController.StartBonusFreeze();
                        if (levelController.bonusDoubleEffect.gameObject.activeSelf)
                        {
                            FreezeDoubleAtOnce = true;
                        }
                        if (levelController.bonusFreedomEffect.gameObject.activeSelf)
                        {
                            FreezeFreedomAtOnce = true;
                        }
                        if (levelController.bonusDoubleEffect.gameObject.activeSelf && levelController.bonusFreedomEffect.gameObject.activeSelf)
                        {
                            FreezeFreedomDoubleAtOnce = true;
                        }
                        break;

                    case FormationItem.BonusType.Freedom:
                        freedomCount++;
                        ScriptBlade.DefaultType = ScriptBlade.BladeType.Freedom;
                        levelController.StartBonusFreedom();
                        if (levelController.bonusDoubleEffect.gameObject.activeSelf)
                        {
                            FreedomDoubleAtOnce = true;
                        }
                        if (levelController.bonusFreezeEffect.gameObject.activeSelf)
                        {
                            FreezeFreedomAtOnce = true;
                        }
                        if (levelController.bonusDoubleEffect.gameObject.activeSelf && levelController.bonusFreezeEffect.gameObject.activeSelf)
                        {
                            FreezeFreedomDoubleAtOnce = true;
                        }
                        break;

                    case FormationItem.BonusType.Double:
                        doubleCount++;
                        ScriptBlade.DefaultType = ScriptBlade.BladeType.Double;
                        levelController.StartBonusDouble();
                        if (levelController.bonusFreezeEffect.gameObject.activeSelf)
                        {
                            FreezeDoubleAtOnce = true;
                        }
                        if (levelController.bonusFreedomEffect.gameObject.activeSelf)
                        {
                            FreedomDoubleAtOnce = true;
                        }
                        if (levelController.bonusFreedomEffect.gameObject.activeSelf && levelController.bonusFreezeEffect.gameObject.activeSelf)
                        {
                            FreezeFreedomDoubleAtOnce = true;
                        }
                        break;
                }

                // The per-item score is spread the same way AddScore spreads its amount: into the
                // bonus score during the frenzy, into the double effect's score while Double is
                // active, and into the bonus score a second time when both are active.
                levelController.ScoreBar.Score += ScriptScorebar.ScorePerItem;

                if (levelController.bonusFrenzyEffect.gameObject.activeSelf)
                {
                    bonusIngredientsCut++;
                    levelController.ScoreBar.BonusScore += ScriptScorebar.ScorePerItem;
                }

                if (levelController.bonusDoubleEffect.gameObject.activeSelf)
                {
                    levelController.bonusDoubleEffect.Score += ScriptScorebar.ScorePerItem;
                    if (levelController.bonusFrenzyEffect.gameObject.activeSelf)
                    {
                        levelController.ScoreBar.BonusScore += ScriptScorebar.ScorePerItem;
                    }
                }
                // Only non-bonus items feed the order bar and totalItemsCut, which GetRewardList
                // compares with TotalItems.
                if (!modelScript.isBonus)
                {     
                    levelController.OrderBar.TakeIn(modelScript.ItemType);
                    if (modelScript.ItemType == FormationItem.ItemType.Oliva)
                    {
                        oliveCut++;
                    }
                    totalItemsCut++;
                }

                // The critical effect uses the item's x and y with the blade's z and roll angle,
                // and it appears 0.06 seconds later.
                if (modelScript.isCritical)
                {
                    criticalCount++;
                    StartCoroutine(AnimCritical(new Vector3(modelScript.transform.position.x, modelScript.transform.position.y, sender.transform.position.z),
                                                Quaternion.Euler(0, 0, sender.transform.rotation.eulerAngles.z)));
                }
            }
        }
    }

    private IEnumerator AnimCritical(Vector3 position, Quaternion rotation)
    {
        yield return new WaitForSeconds(0.06f);
        ScriptAudio.PlaySound(CriticalSound);

        // The critical score comes from the sword's Critical feature, or is 7 without that
        // feature.
        int scorePerCritical = SwordController.GetSword().HasFeature(SwordController.Type.Critical) ? 
            SwordController.GetSword().GetFeature(SwordController.Type.Critical).GetIntValue() : 7;

        Instantiate(criticalFlash, position, rotation);
        textController.CreateCriticalText(position, scorePerCritical);
        AddScore(scorePerCritical);
    }

    private void OnCombo(ScriptBlade sender)
    {
        OnCombo(sender.LastCutPosition, sender.ItemsInCombo);
    }

    private void OnCombo(Vector3 CutPosition, int ItemsInCombo)
    {
        comboCount++;
        // Only combos of exactly 5 items count toward combo5Count.
        if (ItemsInCombo == 5)
        {
            combo5Count++;
        }
        if (ItemsInCombo > maxCombo)
        {
            maxCombo = ItemsInCombo;
        }
        blitzEffect.ItemsInChain += ItemsInCombo;

		// The combo modifier applies only when the sword has the Combo feature for this level. For
		// example, 4 items at 10 points with a modifier of 5 show 40 plus 5, and the score rises
		// by 45.
		int comboModifier = SwordController.GetSword().HasFeature(SwordController.Type.Combo, levelController.LevelNumber) ? 
			SwordController.GetSword().GetFeature(SwordController.Type.Combo).GetIntValue() : 0;
		
		textController.CreateComboText(CutPosition, ItemsInCombo * ScriptScorebar.ScorePerItem, comboModifier);
		AddScore(ItemsInCombo * ScriptScorebar.ScorePerItem + comboModifier);
    }

    private void OnChainLevelChanged(ScriptBlitzEffect sender)
    {
        if (sender.Level > 0)
        {
            ScriptChainText chainText = Instantiate(chainTextPrefab, new Vector3(0, 0, -250f), Quaternion.identity) as ScriptChainText;
            chainText.LocalizedKey = "Game.ComboChain" + sender.Level;
            // The chain bonus is the level times 50. For example, level 3 shows "Game.ComboChain3"
            // and adds 150. Level 0 adds nothing.
            chainText.scoreBonus = sender.Level * 50;
            AddScore(sender.Level * 50);
        }
    }

    private void OnFeatureHit(ScriptBlade sender, ScriptFeature featureScript)
    {
    }

    private void AddScore(int score)
    {
        // The amount always goes into Score. It is added to BonusScore during the frenzy, to the
        // double effect's score while Double is active, and to BonusScore again when both are
        // active.
        levelController.ScoreBar.Score += score;

        if (levelController.bonusFrenzyEffect.gameObject.activeSelf)
        {
            levelController.ScoreBar.BonusScore += score;
        }
        if (levelController.bonusDoubleEffect.gameObject.activeSelf)
        {
            levelController.bonusDoubleEffect.Score += score;
            if (levelController.bonusFrenzyEffect.gameObject.activeSelf)
            {
                levelController.ScoreBar.BonusScore += score;
            }
        }
    }

    /// <summary>
    /// Checked by the input handlers and by every running blade loop. Pause, ShowFinalDialog and
    /// the first-level tutorial set it, and the resume and continue paths clear it.
    /// </summary>
    bool disableBlades = false;
    /// <summary>
    /// Set by Escape, a click or a touch while the completed dialog's final animation runs, and
    /// read by AnimEndLevel to end its wait early.
    /// </summary>
    bool skipFinalAnimation = false;

    /// <summary>
    /// Set only in OnCountElapsedCoroutine. Read by the continue callbacks in OnExpiredDialogHide.
    /// </summary>
    private bool livesOutWhenCountElapsed;

    /// <summary>
    /// Runs once after the first Go, only when this level is the player's current level. It handles
    /// the level 1 slice lesson, the Double bonus lesson on the level after that feature unlocks,
    /// and a timed popup on level 8.
    /// </summary>
    private IEnumerator TutorialCoroutine()
    {
        if (levelNumber == PlayerData.currentLevel)
        {
            if (levelNumber == 1)
            {
                yield return new WaitForSeconds(0.5f);
                // If no item is in flight 0.5 seconds after Go, the level 1 lesson is skipped
                // entirely.
                if (LevelController.ActiveItems.Count > 0)
                {
                    levelController.ScoreBar.EnableStarAnim = true;
                    // ScorePerItem is static and set to 0, so the lesson's slice scores nothing
                    // through OnModelHit. The lesson then adds exactly 10 itself and sets
                    // ScorePerItem back to 10.
                    ScriptScorebar.ScorePerItem = 0;
                    disableBlades = false;
                    levelController.Pause();
                    // Items are made kinematic so they stay still under the hand pointer while the
                    // level is paused.
                    foreach (ScriptModel model in LevelController.ActiveItems)
                    {
                        model.rigidbody.isKinematic = true;
                    }
                    
                    Vector3 modelPosition = LevelController.ActiveItems[0].transform.position;

                    popupDialog.Text = LanguageManager.Instance.GetTextValue("Game.Tutorial1");
                    popupDialog.TimeToHide = 0;
                    popupDialog.ShowDialog();
                    ScriptTutorialHand tutorialHand = Instantiate(tutorialHandPrefab, LevelController.ActiveItems[0].transform.position, Quaternion.identity) as ScriptTutorialHand;

                    // The lesson waits until every item has been cut or removed before the stars
                    // animate and the score is added.
                    while (LevelController.ActiveItems.Count > 0)
                    {
                        yield return null;
                    }

                    Destroy(tutorialHand.gameObject);

                    CoinsScript Anim = (CoinsScript)Instantiate(CoinsAnimPrefab, modelPosition, Quaternion.identity);
                    Anim.Init(CoinsScript.Type.Stars, true, levelController.ScoreBar.TargetSpritePosition, 12);

                    popupDialog.CloseDialog();
                    yield return new WaitForSeconds(0.9f);
                    levelController.ScoreBar.Score += 10;
                    yield return new WaitForSeconds(0.6f);
                    levelController.ScoreBar.EnableStarAnim = false;
                    ScriptScorebar.ScorePerItem = 10;
                    tutorialKuchar.Init(ScriptCook.Type.RukaHore, 250, false);
                    tutorialKuchar.AddBubble(LanguageManager.Instance.GetTextValue("TutorialSliceMore"));

                    tutorialKuchar.ShowCook((ScriptCook sender) =>
                    {
                        if (sender.CurrentState == ScriptCook.State.On)
                        {
                            levelController.Resume();
                        }
                    });
                }
            }
            else if (SwordController.GetSword().HasFeature(SwordController.Type.Double, levelController.LevelNumber) && 
                         (levelNumber == SwordController.GetSword().GetFeature(SwordController.Type.Double).UnlockLevel + 1))
            {
                // Polls every frame until a Double bonus item is in flight. Until one appears, the
                // level runs normally.
                ScriptModel bonusModel = null;
                while (true)
                {
                    foreach (ScriptModel model in LevelController.ActiveItems)
                    {
                        if (model.BonusType == FormationItem.BonusType.Double)
                        {
                            bonusModel = model;
                            break;
                        }
                    }
                    if (bonusModel != null)
                    {
                        break;
                    }
                    yield return null;
                }
                // The bonus item's collider is turned off before the pause, so it cannot be cut
                // during the 1.3 second lead-in. It is turned on again only after the other items
                // are frozen with their colliders off.
                bonusModel.SetColliderActive(false);
                levelController.Pause();
                yield return new WaitForSeconds(1.3f); 
                foreach (ScriptModel model in LevelController.ActiveItems)
                {
                    model.rigidbody.isKinematic = true;
                    if (model.BonusType != FormationItem.BonusType.Double)
                    {
                        model.SetColliderActive(false);
                    }
                }

                popupDialog.Text = LanguageManager.Instance.GetTextValue("Game.Tutorial2");
                popupDialog.TimeToHide = 0;
                popupDialog.ShowDialog();
                bonusModel.SetColliderActive(true);
                ScriptTutorialHand tutorialHand = Instantiate(tutorialHandPrefab, bonusModel.transform.position, Quaternion.identity) as ScriptTutorialHand;

                // A destroyed Unity object compares equal to null, so this loop ends once the
                // bonus item has been cut and removed.
                while (bonusModel != null)
                {
                    yield return null;
                }

                Destroy(tutorialHand.gameObject);

                // Physics and colliders are restored on every item still in flight, and play
                // resumes 0.5 seconds after the popup closes.
                foreach (ScriptModel model in LevelController.ActiveItems)
                {
                    model.rigidbody.isKinematic = false;
                    model.SetColliderActive(true);
                }

                popupDialog.CloseDialog();
                yield return new WaitForSeconds(0.5f);
                levelController.Resume();
            }
            else if (levelNumber == 8)
            {
                // On level 8 the popup appears 5.3 seconds after Go and closes after 3 seconds.
                // Play is not paused.
                yield return new WaitForSeconds(5.3f);
                popupDialog.Text = LanguageManager.Instance.GetTextValue("TutorialGame.DontSlice2");
                popupDialog.TimeToHide = 0;
                popupDialog.ShowDialog();
                yield return new WaitForSeconds(3f);
                popupDialog.CloseDialog();
            }
        }
    }
}

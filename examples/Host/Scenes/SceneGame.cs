using System.Collections.Generic;
using UnityEngine;
using static SceneParts;

/// <summary>
/// Builds sceneGame: the camera, GameController with its dialogs, the HUD bars, the bonus effects
/// and the background. The level itself comes from GameController (PlayerPrefs "level").
/// Prefab fields get templates kept under an inactive "Prefabs" object.
/// </summary>
public static class SceneGame
{
    /// <summary>
    /// Order: create every root and wire its fields, fill all roots, then wire the parts the fill
    /// created.
    /// </summary>
    public static void Build()
    {
        List<GameObject> roots = new List<GameObject>();

        GameObject camera = Root(roots, "Main Camera");
        // Items fly at depths 0 to 5000 and splashes lie at 5150; the game area spans the clip range.
        camera.transform.position = new Vector3(0, 0, -10);
        // With the camera at z -10, a far plane of 6000 reaches z 5990, past the splashes at 5150.
        camera.AddComponent<Camera>().farClipPlane = 6000f;
        camera.AddComponent<tk2dCamera>();
        ScriptShake shake = camera.AddComponent<ScriptShake>();

        GameObject background = Root(roots, "Background");
        background.AddComponent<SpriteRenderer>();
        background.AddComponent<ScriptBackground>();

        Root(roots, "ScoreBar").AddComponent<ScriptScorebar>();
        Root(roots, "CountBar").AddComponent<ScriptCountbar>();
        Root(roots, "LifeBar").AddComponent<ScriptLifebar>();
        Root(roots, "OrdersBar").AddComponent<OrdersController>();
        // The freeze's duration is its inspector value; the other bonuses keep the field's default.
        Set(Root(roots, "BonusFreeze").AddComponent<ScriptBonusFreeze>(), "duration", 4f);
        Root(roots, "BonusDouble").AddComponent<ScriptBonusDouble>();
        Root(roots, "BonusFreedom").AddComponent<ScriptBonusFreedom>();
        Root(roots, "BonusFrenzy").AddComponent<ScriptBonusFrenzy>();

        GameObject prefabs = Root(roots, "Prefabs");
        // The templates under this object stay inactive, so none of them runs on its own.
        prefabs.SetActive(false);

        FriendListArea friendList = Root(roots, "FriendListArea").AddComponent<FriendListArea>();
        Set(friendList, "rowPrefab", Add<FriendListAreaPlayer>("FriendRow", prefabs.transform));
        PanelArea panel = Root(roots, "Panel").AddComponent<PanelArea>();
        GameObject pauseButton = Root(roots, "PauseButton");
        // The collider lets taps reach the pause button; PauseButton is added to this same object
        // further down.
        pauseButton.AddComponent<Collider>();

        // Dialogs the scene keeps hidden until the game shows them.
        NoLivesDialog noLivesDialog = Hidden<NoLivesDialog>(roots, "NoLivesDialog");
        Button("refillButton", noLivesDialog, noLivesDialog, "OnRefillPressed");
        PlayDialog playDialog = Hidden<PlayDialog>(roots, "PlayDialog");
        Button("playButton", playDialog, playDialog, "OnPlayPressed");
        // Fields are set by name as strings, so each name must match the component's field
        // exactly.
        Set(playDialog, "noLivesDialog", noLivesDialog);
        FacebookDialog facebookDialog = Hidden<FacebookDialog>(roots, "FacebookDialog");
        Button("connectButton", facebookDialog, facebookDialog, "OnConnectPressed");
        BuyDialog buyDialog = Hidden<BuyDialog>(roots, "BuyDialog");

        // The result and pause dialogs: GameController hides them once their start-up has run.
        LevelFailedDialog failedDialog = NewDialog<LevelFailedDialog>(roots, "LevelFailedDialog");
        Set(failedDialog, "noLivesDialog", noLivesDialog);
        Set(failedDialog, "LevelFriendsListScrollableArea", friendList);

        LevelCompletedDialog completedDialog = NewDialog<LevelCompletedDialog>(roots, "LevelCompletedDialog");
        // Three reward slots, named Reward1 to Reward3.
        LevelRewardItem[] rewardItems = new LevelRewardItem[3];
        for (int i = 0; i < rewardItems.Length; i++)
        {
            rewardItems[i] = Add<LevelRewardItem>("Reward" + (i + 1), completedDialog);
            // The coin sprite sits in a group that the item shows and hides.
            Set(rewardItems[i], "cointsSprite", Add<tk2dSprite>("Coin", Child("Coins", rewardItems[i]).transform));
        }
        Set(completedDialog, "rewardItems", rewardItems);
        Set(completedDialog, "panel", panel);
        Set(completedDialog, "LevelFriendsListScrollableArea", friendList);

        ExpiredDialog expiredDialog = NewDialog<ExpiredDialog>(roots, "ExpiredDialog");
        Set(expiredDialog, "buyDialog", buyDialog);
        PausedDialog pausedDialog = NewDialog<PausedDialog>(roots, "PausedDialog");
        Button("endGameButton", pausedDialog, pausedDialog, "OnEndGamePressed");

        GameController game = Root(roots, "GameController").AddComponent<GameController>();
        Button(pauseButton, game, "Pause");
        TextController texts = Root(roots, "TextController").AddComponent<TextController>();
        Set(texts, "textPrefab", Add<ScriptText>("Text", prefabs.transform));
        Set(game, "textController", texts);
        Set(game, "goTextPrefab", Add<ScriptText>("GoText", prefabs.transform));
        Set(game, "finalTextPrefab", Add<ScriptText>("FinalText", prefabs.transform));
        Set(game, "screenFlashPrefab", Add<ScriptScreenFlash>("ScreenFlash", prefabs.transform));
        Set(game, "CoinsAnimPrefab", Add<CoinsScript>("CoinsAnim", prefabs.transform));
        Set(game, "bladePrefab", Add<ScriptBlade>("Blade", prefabs.transform));
        Set(game, "chainTextPrefab", Add<ScriptChainText>("ChainText", prefabs.transform));
        Set(game, "criticalFlash", Add<ScriptCriticalFlash>("CriticalFlash", prefabs.transform));
        Set(game, "tutorialHandPrefab", Add<ScriptTutorialHand>("TutorialHand", prefabs.transform));
        Set(game, "cameraShake", shake);
        Set(game, "facebookDialog", facebookDialog);
        Set(game, "levelCompletedDialog", completedDialog);
        Set(game, "levelFailedDialog", failedDialog);
        Set(game, "expiredDialog", expiredDialog);
        Set(game, "playDialog", playDialog);
        Set(game, "noLivesDialog", noLivesDialog);
        Set(game, "pauseDialog", pausedDialog);
        Set(game, "friendListArea", friendList);
        Set(game, "panel", panel);
        Set(game, "pauseButton", pauseButton.AddComponent<PauseButton>());

        // Every root is filled before the loops below, which read parts the fill made.
        foreach (GameObject root in roots)
        {
            EngineLoop.Fill(root);
        }

        // The texts the fill made are the ones the code writes; they have no key of their own.
        foreach (GameObject root in roots)
        {
            // The true argument includes texts under inactive objects, such as the hidden dialogs.
            foreach (SmartLocalization.Editor.LocalizedTextMesh text in root.GetComponentsInChildren<SmartLocalization.Editor.LocalizedTextMesh>(true))
            {
                Set(text, "localizedKey", "");
            }
        }

        // The cook's bubble holds one icon (level 8's bomb).
        ScriptCook cook = Get<ScriptCook>(game, "tutorialKuchar");
        // An array of exactly one icon.
        Set(cook, "bubbleIcons", new[] { Add<tk2dSprite>("bubbleIcon", Get<GameObject>(cook, "bubble").transform) });

        // Buttons on the parts the fill made.
        Button(Get<ScaleScript>(completedDialog, "buttonNext").gameObject, completedDialog, "OnNextPressed");
        Button(Get<ScaleScript>(completedDialog, "buttonRetry").gameObject, completedDialog, "OnRetryPressed");
        Button(Get<ScaleScript>(completedDialog, "buttonClose").gameObject, completedDialog, "OnClosePressed");
        Button(Get<ScaleScript>(failedDialog, "buttonRetry").gameObject, failedDialog, "OnRetryPressed");
        Button(Get<ScaleScript>(failedDialog, "buttonClose").gameObject, failedDialog, "OnClosePressed");
        Button(Get<GameObject>(expiredDialog, "buttonPlayOn"), expiredDialog, "OnPlayOnPressed");
        // This message goes to the VideoButton itself, not to the dialog.
        Button(Get<VideoButton>(expiredDialog, "buttonVideo").gameObject, Get<VideoButton>(expiredDialog, "buttonVideo"), "OnVideoPressed");
        // Messages are matched by their string, so they must equal the receiver's method names
        // exactly as written.
        Toggle(Get<tk2dUIToggleButton>(pausedDialog, "buttonMusic"), pausedDialog, "OnToogleMusic");
        Toggle(Get<tk2dUIToggleButton>(pausedDialog, "buttonSounds"), pausedDialog, "OnToogleSounds");
    }

    /// <summary>
    /// Every object made here is listed in roots, so the fill and the text pass reach it.
    /// </summary>
    private static GameObject Root(List<GameObject> roots, string name)
    {
        GameObject go = new GameObject(name);
        roots.Add(go);
        return go;
    }

    /// <summary>
    /// A dialog root with its close button.
    /// </summary>
    private static T NewDialog<T>(List<GameObject> roots, string name) where T : Dialog
    {
        T dialog = Root(roots, name).AddComponent<T>();
        Button("closeButton", dialog, dialog, "OnClosePressed");
        return dialog;
    }

    /// <summary>
    /// The close button is wired before the dialog is deactivated.
    /// </summary>
    private static T Hidden<T>(List<GameObject> roots, string name) where T : Dialog
    {
        T dialog = NewDialog<T>(roots, name);
        dialog.gameObject.SetActive(false);
        return dialog;
    }
}

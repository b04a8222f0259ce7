using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds sceneGame: the camera, GameController with its dialogs, the HUD bars, the bonus effects
/// and the background. The level itself comes from GameController (PlayerPrefs "level").
/// Prefab fields get templates kept under an inactive "Prefabs" object.
/// </summary>
public static class SceneGame
{
    public static void Build()
    {
        List<GameObject> roots = new List<GameObject>();

        GameObject camera = Root(roots, "Main Camera");
        // Items fly at depths 0 to 5000 and splashes lie at 5150; the game area spans the clip range.
        camera.transform.position = new Vector3(0, 0, -10);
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
        Root(roots, "BonusFreeze").AddComponent<ScriptBonusFreeze>();
        Root(roots, "BonusDouble").AddComponent<ScriptBonusDouble>();
        Root(roots, "BonusFreedom").AddComponent<ScriptBonusFreedom>();
        Root(roots, "BonusFrenzy").AddComponent<ScriptBonusFrenzy>();

        GameObject prefabs = Root(roots, "Prefabs");
        prefabs.SetActive(false);

        FriendListArea friendList = Root(roots, "FriendListArea").AddComponent<FriendListArea>();
        PanelArea panel = Root(roots, "Panel").AddComponent<PanelArea>();
        GameObject pauseButton = Root(roots, "PauseButton");
        pauseButton.AddComponent<Collider>();

        Dialog noLivesDialog = Root(roots, "NoLivesDialog").AddComponent<Dialog>();
        LevelFailedDialog failedDialog = Root(roots, "LevelFailedDialog").AddComponent<LevelFailedDialog>();
        Set(failedDialog, "noLivesDialog", noLivesDialog);
        Set(failedDialog, "LevelFriendsListScrollableArea", friendList);

        GameObject completed = Root(roots, "LevelCompletedDialog");
        LevelCompletedDialog completedDialog = completed.AddComponent<LevelCompletedDialog>();
        LevelRewardItem[] rewardItems = new LevelRewardItem[3];
        for (int i = 0; i < rewardItems.Length; i++)
        {
            GameObject reward = Child(completed, "Reward" + (i + 1));
            rewardItems[i] = reward.AddComponent<LevelRewardItem>();
            // The coin sprite sits in a group that the item shows and hides.
            Set(rewardItems[i], "cointsSprite", Child(Child(reward, "Coins"), "Coin").AddComponent<tk2dSprite>());
        }
        Set(completedDialog, "rewardItems", rewardItems);
        Set(completedDialog, "panel", panel);
        Set(completedDialog, "LevelFriendsListScrollableArea", friendList);

        GameController game = Root(roots, "GameController").AddComponent<GameController>();
        tk2dUIItem pauseItem = pauseButton.AddComponent<tk2dUIItem>();
        pauseItem.sendMessageTarget = game.gameObject;
        pauseItem.SendMessageOnClickMethodName = "Pause";
        TextController texts = Root(roots, "TextController").AddComponent<TextController>();
        Set(texts, "textPrefab", Child(prefabs, "Text").AddComponent<ScriptText>());
        Set(game, "textController", texts);
        Set(game, "goTextPrefab", Child(prefabs, "GoText").AddComponent<ScriptText>());
        Set(game, "finalTextPrefab", Child(prefabs, "FinalText").AddComponent<ScriptText>());
        Set(game, "screenFlashPrefab", Child(prefabs, "ScreenFlash").AddComponent<ScriptScreenFlash>());
        Set(game, "CoinsAnimPrefab", Child(prefabs, "CoinsAnim").AddComponent<CoinsScript>());
        Set(game, "bladePrefab", Child(prefabs, "Blade").AddComponent<ScriptBlade>());
        Set(game, "chainTextPrefab", Child(prefabs, "ChainText").AddComponent<ScriptChainText>());
        Set(game, "criticalFlash", Child(prefabs, "CriticalFlash").AddComponent<ScriptCriticalFlash>());
        Set(game, "tutorialHandPrefab", Child(prefabs, "TutorialHand").AddComponent<ScriptTutorialHand>());
        Set(game, "cameraShake", shake);
        Set(game, "levelCompletedDialog", completedDialog);
        Set(game, "levelFailedDialog", failedDialog);
        Set(game, "expiredDialog", Root(roots, "ExpiredDialog").AddComponent<ExpiredDialog>());
        PlayDialog playDialog = Root(roots, "PlayDialog").AddComponent<PlayDialog>();
        Set(playDialog, "noLivesDialog", noLivesDialog);
        Set(game, "playDialog", playDialog);
        Set(game, "noLivesDialog", noLivesDialog);
        Set(game, "pauseDialog", Root(roots, "PausedDialog").AddComponent<PausedDialog>());
        Set(game, "friendListArea", friendList);
        Set(game, "panel", panel);
        Set(game, "pauseButton", pauseButton.AddComponent<PauseButton>());

        foreach (GameObject root in roots)
        {
            EngineLoop.Fill(root);
        }
    }

    private static GameObject Root(List<GameObject> roots, string name)
    {
        GameObject go = new GameObject(name);
        roots.Add(go);
        return go;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Sets a serialized field, as the scene file would.
    /// </summary>
    private static void Set(Object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}

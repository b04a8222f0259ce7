// The menu scene (sceneMenu): its root behaviours, the dialogs and the buttons' targets.
using UnityEngine;
using static SceneParts;

public static class SceneMenu
{
    public static void Build()
    {
        MainCamera();

        SceneMenuController controller = Add<SceneMenuController>("SceneMenuController");
        ScriptMenuBar menuBar = Add<ScriptMenuBar>("menuBar");
        menuBar.transform.localPosition = new Vector3(-230, 0, -10);

        // The dialogs start hidden; the menu bar and the controller share the settings dialog.
        SettingsDialog settings = HiddenDialog<SettingsDialog>("DialogSettings");
        FacebookDialog facebookDialog = HiddenDialog<FacebookDialog>("facebookDialog");
        ResetDataDialog resetDataDialog = HiddenDialog<ResetDataDialog>("resetDataDialog");
        QuitDialog quitDialog = HiddenDialog<QuitDialog>("quitDialog");
        Set(controller, "DialogSettings", settings);
        Set(controller, "facebookDialog", facebookDialog);
        Set(controller, "resetDataDialog", resetDataDialog);
        Set(controller, "quitDialog", quitDialog);
        Set(controller, "menuBar", menuBar);
        Set(menuBar, "settingsDialog", settings);

        // playButton's collider is switched off on Play; clouds fade through their material.
        GameObject playButton = Child("playButton", controller);
        playButton.AddComponent<Collider>();
        playButton.transform.localPosition = new Vector3(380, -100, 0);
        Button(playButton, controller, "Play");
        GameObject facebookButton = Child("facebookButton", controller);
        facebookButton.transform.localPosition = new Vector3(380, -250, 0);
        Button(facebookButton, controller, "ConnectToFacebook");
        GameObject gameLogo = Child("gameLogo", controller);
        gameLogo.transform.localPosition = new Vector3(-200, 100, 0);
        GameObject clouds = Child("clouds", controller);
        clouds.AddComponent<MeshRenderer>();
        Set(controller, "playButton", playButton);
        Set(controller, "facebookButton", facebookButton);
        Set(controller, "gameLogo", gameLogo);
        Set(controller, "clouds", clouds);
        Button("background", controller, controller, "BackgroundTap");

        EngineLoop.Fill(controller.gameObject);
        EngineLoop.Fill(menuBar.gameObject);
        foreach (Dialog dialog in new Dialog[] { settings, facebookDialog, resetDataDialog, quitDialog })
        {
            EngineLoop.Fill(dialog.gameObject);
        }

        Button(Get<ScriptMenuButton>(controller, "settingsButton").gameObject, controller, "ShowMenuBar");
        MenuBarButtons(menuBar);
        // In the menu the bar's back button hides the bar with the menu's own animation.
        Button(Get<ScriptMenuButton>(menuBar, "backButton").gameObject, controller, "BackgroundTap");

        Button(Get<GameObject>(settings, "facebookButton"), settings, "ConnectToFacebook");
        Toggle(Get<tk2dUIToggleButton>(settings, "notificationsButton"), settings, "ToggleNotifications");
        Button("connectButton", facebookDialog, facebookDialog, "OnConnectPressed");
        Button("quitButton", quitDialog, quitDialog, "OnQuitPressed");
    }

    /// <summary>
    /// A hidden dialog with its close button.
    /// </summary>
    public static T HiddenDialog<T>(string name) where T : Dialog
    {
        T dialog = Add<T>(name);
        Button("closeButton", dialog, dialog, "OnClosePressed");
        dialog.gameObject.SetActive(false);
        return dialog;
    }

    /// <summary>
    /// The menu bar's toggles and buttons (after the fill made them).
    /// </summary>
    public static void MenuBarButtons(ScriptMenuBar menuBar)
    {
        Toggle(Get<tk2dUIToggleButton>(menuBar, "musicButton"), menuBar, "ToggleMusic");
        Toggle(Get<tk2dUIToggleButton>(menuBar, "SoundsButton"), menuBar, "ToggleSounds");
        Button(Get<tk2dUIItem>(menuBar, "settingsButton").gameObject, menuBar, "ShowSettings");
        Button(Get<tk2dUIItem>(menuBar, "exitButton").gameObject, menuBar, "GoToMenu");
    }
}

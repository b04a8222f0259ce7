using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks whether to leave the game; quitting ends the app.
/// </summary>
public class QuitDialog : Dialog
{
    public void OnQuitPressed()
    {
        Analytics.LogGameQuit(Analytics.CloseType.Classic, name);
        Application.Quit();
    }
}

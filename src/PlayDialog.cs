using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using SmartLocalization.Editor;

/// <summary>
/// The dialog before a level. Playing needs a life: with one it charges a try and closes with
/// PlayOn, without one the no-lives dialog opens over it.
/// </summary>
public class PlayDialog : Dialog
{
    #region Inspector
    [SerializeField]
    private LocalizedTextMesh levelText;

    [SerializeField]
    private Dialog noLivesDialog;
    #endregion Inspector

    private int level;

    public void Init(int level)
    {
        this.level = level;
    }

    protected override void OnShow()
    {
        levelText.ChangeText(string.Format(LanguageManager.Instance.GetTextValue("Common.Level"), level.ToString()));
    }

    public void OnPlayPressed()
    {
        // Taps while the dialog slides are ignored, so a try is charged once.
        if (CurrentState != State.On)
        {
            return;
        }

        if (PlayerData.Lives > 0)
        {
            PlayerData.AddTryCharge(level);
            Analytics.LogLevelPlay(level);
            ResultState = Result.PlayOn;
        }
        else
        {
            noLivesDialog.ShowDialog();
        }
    }
}

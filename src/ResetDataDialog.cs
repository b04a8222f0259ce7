using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using SmartLocalization.Editor;

/// <summary>
/// Tells the player that progress saved by an old version of the game cannot be used and is reset.
/// Old versions kept the scores as a comma-separated list under OLD_SCORES_KEY, which this version
/// never writes.
/// </summary>
public class ResetDataDialog : Dialog
{
    private const string OLD_SCORES_KEY = "scores";

    #region Inspector
    [SerializeField]
    private LocalizedTextMesh levelText;
    #endregion Inspector

    private int oldLevel;

    public bool isOldVersion()
    {
        return PlayerPrefs.GetString(OLD_SCORES_KEY, string.Empty) != string.Empty;
    }

    /// <summary>
    /// Keeps the level the old save had reached, for the dialog to show; call it before resetData.
    /// </summary>
    public void Init()
    {
        oldLevel = PlayerPrefs.GetString(OLD_SCORES_KEY, string.Empty).Split(',').Length + 1;
    }

    protected override void OnShow()
    {
        levelText.ChangeText(string.Format(LanguageManager.Instance.GetTextValue("Common.Level"), oldLevel.ToString()));
    }

    public void resetData()
    {
        PlayerPrefs.SetString(OLD_SCORES_KEY, string.Empty);
    }
}

/*
 * Fills the level-info dialog's icon, title and description for a given level mode, reading each
 * text through LanguageManager by its key.
 */
using UnityEngine;
using System;
using SmartLocalization;
using SmartLocalization.Editor;

public class InfoLevelDialog : Dialog
{
    #region Inspector

    [SerializeField]
    private tk2dSprite Icon;

    [SerializeField]
    private LocalizedTextMesh Description;

    [SerializeField]
    private LocalizedTextMesh Title;
    #endregion Inspector


    public void InitLevelMode(LevelController.ModeType LevelMode)
    {
        // OrderByCount gets the orders set, Count and Target share the score set, and LivesByCount
        // gets the no-waste set. Any other mode matches no branch, so the dialog keeps whatever
        // icon and texts it showed before.
        if (LevelMode.Equals(LevelController.ModeType.OrderByCount))
        {
            Icon.SetSprite("orders_icon");
            Description.ChangeText(LanguageManager.Instance.GetTextValue("DialogInfoLevel.Desc.Orders"));
            Title.ChangeText(LanguageManager.Instance.GetTextValue("DialogInfoLevel.Title.Orders"));
        }
        else if (LevelMode.Equals(LevelController.ModeType.Count) || LevelMode.Equals(LevelController.ModeType.Target))
        {
            Icon.SetSprite("score_icon");
            Description.ChangeText(LanguageManager.Instance.GetTextValue("DialogInfoLevel.Desc.Score"));
            Title.ChangeText(LanguageManager.Instance.GetTextValue("DialogInfoLevel.Title.Score"));
        }
        else if (LevelMode.Equals(LevelController.ModeType.LivesByCount))
        {
            Icon.SetSprite("xxx_icon");
            Description.ChangeText(LanguageManager.Instance.GetTextValue("DialogInfoLevel.Desc.NoWaste"));
            Title.ChangeText(LanguageManager.Instance.GetTextValue("DialogInfoLevel.Title.NoWaste"));
        }
    }
}

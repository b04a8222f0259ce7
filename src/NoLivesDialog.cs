using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shown when a level is played with no lives left. The refill buys all lives back for
/// DefsEconomics.LIVES_REFILL gold and closes with PlayOn.
/// </summary>
public class NoLivesDialog : Dialog
{
    #region Inspector
    [SerializeField]
    private EasyFontTextMesh priceText;

    [SerializeField]
    private tk2dSprite goldIcon;
    #endregion Inspector

    protected override void OnShow()
    {
        priceText.Text = DefsEconomics.LIVES_REFILL.ToString();
    }

    public void OnRefillPressed()
    {
        if (CurrentState != State.On || PlayerData.gold < DefsEconomics.LIVES_REFILL)
        {
            return;
        }

        PlayerData.RemoveMoney(DefsEconomics.LIVES_REFILL, goldIcon.transform.position);
        PlayerData.lives = PlayerData.MAX_LIVES;
        PlayerData.Save();
        Analytics.LogRefillLivesInterest("gold", "no", DefsEconomics.LIVES_REFILL);
        ResultState = Result.PlayOn;
    }
}

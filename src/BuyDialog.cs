using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gold store. Opening it is logged with the place it was opened from; it sells nothing here.
/// </summary>
public class BuyDialog : Dialog
{
    public enum StoreLocation { PlayOn }

    #region Properties

    // While the store is in front, going to the background is not a quit.
    public static bool isShopActive { get; private set; }

    #endregion Properties

    public void ShowDialog(StoreLocation location)
    {
        isShopActive = true;
        Analytics.LogStoreOpen(location.ToString());
        ShowDialog();
    }

    protected override void OnHide()
    {
        isShopActive = false;
    }
}

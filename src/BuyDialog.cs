using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuyDialog : Dialog
{
    public enum StoreLocation { PlayOn }
    public static bool isShopActive => throw null;
    public void ShowDialog(StoreLocation location) => throw null;
}

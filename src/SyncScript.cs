using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pushes the analytics totals to the signed-in player's account on the game's server.
/// </summary>
public class SyncScript
{
    private const string SyncUrl = "http://levels.example/pns/sync.php";

    public void UpdateAnalytics(string uid, string data)
    {
        new WWW(SyncUrl + "?uid=" + Uri.EscapeDataString(uid) + "&data=" + Uri.EscapeDataString(data));
    }
}

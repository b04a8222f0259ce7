using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SyncScript
{
    public void UpdateAnalytics(string uid, string data) => throw null;
}

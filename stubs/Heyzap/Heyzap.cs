using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ---- Heyzap ----
namespace Heyzap
{
    public class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        public static void start(string publisher_id, int options) => throw null;
    }

    public class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        public static void fetch() => throw null;
        public static void show() => throw null;
        public static bool isAvailable() => throw null;
        public static void setDisplayListener(AdDisplayListener listener) => throw null;
    }

    public class HZIncentivizedAd
    {
        public static void fetch() => throw null;
    }
}

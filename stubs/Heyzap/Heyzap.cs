// Stand-in for the Heyzap ads SDK: start needs nothing here; fetch makes an ad available; show (when one is available)
// reports "show" and then "hide" to the display listener on the next frames (the incentivized ad reports
// "incentivized_result_complete" between them); show without an ad reports "failed". A hidden runner object
// (created on demand, kept across scenes) delivers the reports frame by frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
    public class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void start(string publisher_id, int options) { }
    }

    // The interstitial and the incentivized ad: one ad each, with its own availability and listener.
    public class HZAd<T>
    {
        public delegate void AdDisplayListener(string state, string tag);
        static bool available;
        static AdDisplayListener listener;

        public static void fetch() { available = true; }
        public static bool isAvailable() => available;
        public static void setDisplayListener(AdDisplayListener listener) { HZAd<T>.listener = listener; }

        public static void show()
        {
            if (!available)
            {
                HZAdRunner.Report(s => listener?.Invoke(s, ""), "failed");
                return;
            }
            available = false;
            if (typeof(T) == typeof(HZIncentivizedAd))
                HZAdRunner.Report(s => listener?.Invoke(s, ""), "show", "incentivized_result_complete", "hide");
            else
                HZAdRunner.Report(s => listener?.Invoke(s, ""), "show", "hide");
        }
    }

    public class HZInterstitialAd : HZAd<HZInterstitialAd> { }

    public class HZIncentivizedAd : HZAd<HZIncentivizedAd> { }

    // Delivers queued ad reports one per frame.
    internal sealed class HZAdRunner : MonoBehaviour
    {
        static HZAdRunner instance;
        readonly Queue<Action> pending = new Queue<Action>();

        internal static void Report(Action<string> deliver, params string[] states)
        {
            if (instance == null)
            {
                var holder = new GameObject("HeyzapAds");
                DontDestroyOnLoad(holder);
                instance = holder.AddComponent<HZAdRunner>();
            }
            foreach (string state in states)
                instance.pending.Enqueue(() => { Debug.Log("Ad: " + state); deliver(state); });
        }

        void Update()
        {
            if (pending.Count > 0)
                pending.Dequeue()();
        }
    }
}

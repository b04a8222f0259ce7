/*
 * Offers a rewarded video. OnEnable registers a display listener that tracks whether a video is on
 * screen, fetches the next one after each closes, and logs completed or incomplete views with the
 * chosen play-on type. OnVideoPressed shows a video only when one is ready. A completed view or
 * ForceDisabled marks the button as used for analytics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Heyzap;

/// <summary>
/// The continue-with-a-video button of the expired dialog. A tap shows a rewarded video when one
/// is available; a completed video raises OnVideoAdWatched.
/// </summary>
public class VideoButton : MonoBehaviour
{
    public enum PlayOnType { Ingredients, Xxx }

    #region Private vars

    private PlayOnType playOnType;
    private bool isForceDisabled;
    private bool isWatched;

    #endregion Private vars

    #region Properties

    /// <summary>
    /// Static, so every VideoButton shares it; while it is true, a press on any button does
    /// nothing.
    /// </summary>
    public static bool VideoOnScreen { get; private set; }

    #endregion Properties

    public event Action OnVideoAdWatched;

    void OnEnable()
    {
        HZIncentivizedAd.setDisplayListener((state, tag) =>
        {
            switch (state)
            {
                case "show":
                    VideoOnScreen = true;
                    break;
                case "hide":
                    VideoOnScreen = false;
                    // Fetching on hide gets the next video ready for a later press.
                    HZIncentivizedAd.fetch();
                    break;
                case "incentivized_result_complete":
                    OnVideoCompleted();
                    break;
                case "incentivized_result_incomplete":
                    Analytics.LogVideoWatched(false, playOnType.ToString());
                    break;
            }
        });
        if (!HZIncentivizedAd.isAvailable())
        {
            HZIncentivizedAd.fetch();
        }
    }

    /// <summary>
    /// The button's message.
    /// </summary>
    public void OnVideoPressed()
    {
        if (isForceDisabled || VideoOnScreen || !HZIncentivizedAd.isAvailable())
        {
            return;
        }
        // Set before the show report arrives, so a second tap in the meantime returns early
        // instead of showing another video.
        VideoOnScreen = true;
        HZIncentivizedAd.show();
    }

    private void OnVideoCompleted()
    {
        isWatched = true;
        Analytics.LogVideoWatched(true, playOnType.ToString());
        if (OnVideoAdWatched != null)
        {
            OnVideoAdWatched();
        }
    }

    public void SetPlayonType(PlayOnType type)
    {
        playOnType = type;
    }

    /// <summary>
    /// The video continue is used up: the button goes away.
    /// </summary>
    public void ForceDisabled()
    {
        isForceDisabled = true;
        gameObject.SetActive(false);
    }

    public string GetVideoStateForAnalytics()
    {
        // A watched or disabled button reports "used", whatever the ad availability.
        if (isWatched || isForceDisabled)
        {
            return "used";
        }
        return HZIncentivizedAd.isAvailable() ? "yes" : "no";
    }
}

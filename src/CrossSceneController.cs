/*
 * Handles app-wide lifecycle events across scenes. On start it turns on immersive mode, clears
 * scheduled notifications, starts the Heyzap ad SDK and prefetches both ad kinds. When the app is
 * paused it may schedule reminders and log a quit event; on resume it reapplies immersive mode,
 * clears notifications and logs a reopen. Both analytics calls are skipped while any of five
 * overlay flags is set.
 */
using UnityEngine;
using Heyzap;

public class CrossSceneController : MonoBehaviour
{
	void Start ()
	{
		Common.TurnImmersiveModeOn();
		// Clears notifications left scheduled by an earlier pause.
		NotificationManager.DestroyAll();

		HeyzapAds.start( GlobalVariables.HeyzapPublisherID, HeyzapAds.FLAG_NO_OPTIONS );
		HZIncentivizedAd.fetch(  );
		HZInterstitialAd.fetch(  );
	}

	void OnApplicationFocus(bool focusStatus)
	{
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			// A missing opt_notifications key reads as 1, so reminders are on by default.
			if (PlayerPrefs.GetInt("opt_notifications", 1) == 1)
			{
				NotificationManager.Create(NotificationManager.Type.ComeBackToGame, 
				                           NotificationManager.TIME_COMEBACK);

				if (PlayerData.lives == 0)
				{
					int time = (int)PlayerData.GetTotalSecondsToFullLives();
					// A negative remaining time becomes a positive delay, e.g. -300 schedules the
					// refill notice 300 seconds ahead.
					time = Mathf.Abs(time);
					NotificationManager.Create(NotificationManager.Type.LivesRefill, time);
				}
			}

			Dialog activeDialog = Dialog.GetActiveDialog();

            // The panel name is used only when no dialog is active; otherwise the dialog's name is
            // logged.
            string lastOpenWindow = "None";
            if (activeDialog == null)
            {
                if (SwordPanel.isActive)
                    lastOpenWindow = "SwordPanel";
            }
			else
				lastOpenWindow = activeDialog.name;

			if (!SocialWrapper.isFacebookActive && 
			    !BuyDialog.isShopActive && 
			    !GameController.HZOnScreen &&
			    !VideoButton.VideoOnScreen &&
			    !GooglePlayServices.IsAchievementsShown)
			{
				Analytics.LogGameQuit(Analytics.CloseType.ToBackground, lastOpenWindow);
				GameController.ChartboostCountLeft = 0;	
			}
		}
		else
		{
			Common.TurnImmersiveModeOn();
			NotificationManager.DestroyAll();

			if (!SocialWrapper.isFacebookActive && 
			    !BuyDialog.isShopActive && 
			    !GameController.HZOnScreen &&
			    !VideoButton.VideoOnScreen &&
			    !GooglePlayServices.IsAchievementsShown)
			    Analytics.LogGameOpened (Analytics.OpenType.FromBackground);
		}
	}
}

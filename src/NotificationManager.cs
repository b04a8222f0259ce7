/*
 * Schedules and cancels local notifications on Android by passing a type id, a localized title and
 * message, and a delay in seconds to a static Java bridge class.
 */
using UnityEngine;
using System;

public static class NotificationManager
{
	/// <summary>
	/// 48 × 3600 = 172800 seconds; it is a static field, not a const, so code can change it at run
	/// time.
	/// </summary>
	public static int TIME_COMEBACK = 172800; //48h
	
	public enum Type
	{
		/// <summary>
		/// These numbers are sent to the Java side as ints, so renumbering changes what it
		/// receives.
		/// </summary>
		LivesRefill = 1,
		ComeBackToGame = 2,
		PizzaReward = 3
	}
	
	public static void Create(NotificationManager.Type type, int secondsSinceNow)
	{
		// Every type shares this title; only the message depends on the type.
		string title = SmartLocalization.LanguageManager.Instance.GetTextValue("Notifications.Lives.Title");
		// A type value outside the switch keeps an empty message.
		string text = string.Empty;	
		
		switch (type) 
		{
			case NotificationManager.Type.ComeBackToGame:
				text = SmartLocalization.LanguageManager.Instance.GetTextValue("Notifications.Comeback.Message");                
				break;
			case NotificationManager.Type.LivesRefill:
				text = SmartLocalization.LanguageManager.Instance.GetTextValue("Notifications.Lives.Message");
				break;
			case NotificationManager.Type.PizzaReward:
				text = SmartLocalization.LanguageManager.Instance.GetTextValue("Notifications.Pizzeria");
				break;
		}

		AndroidJavaClass jc = new AndroidJavaClass("com.melvifen.pizzaninjastory.UnityBridge");
		jc.CallStatic("createNotification", (int)type, title, text, secondsSinceNow);
	}
	
	public static void DestroyAll()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.melvifen.pizzaninjastory.UnityBridge");
		jc.CallStatic("destroyAllNotifications");
	}
}

/*
 * Routes achievement progress through static helpers. Increment and Unlock pass an achievement ID
 * to the GooglePlayServices singleton. Reset instead clears every achievement through Unity's Game
 * Center platform, so resetting uses a different service from reporting.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
 
public class Achievement {

	/// <summary>
	/// Callers pass these constants as the id argument of Increment or Unlock.
	/// </summary>
	public const string ID_INC_COMBOS_100   	= "YOUR_ACHIEVEMENT_ID_INC_COMBOS_100";
	public const string ID_INC_COMBOS_1000   	= "YOUR_ACHIEVEMENT_ID_INC_COMBOS_1000";
	public const string ID_INC_BOMBS_5       	= "YOUR_ACHIEVEMENT_ID_INC_BOMBS_5";
	public const string ID_INC_FREEZE_10     	= "YOUR_ACHIEVEMENT_ID_INC_FREEZE_10";
	public const string ID_INC_DOUBLE_15     	= "YOUR_ACHIEVEMENT_ID_INC_DOUBLE_15";
	public const string ID_INC_FREEDOM_20    	= "YOUR_ACHIEVEMENT_ID_INC_FREEDOM_20";
	public const string ID_SPL_UNLOCKEP_2    	= "YOUR_ACHIEVEMENT_ID_SPL_UNLOCKEP_2";
	public const string ID_SPL_UNLOCKEP_3    	= "YOUR_ACHIEVEMENT_ID_SPL_UNLOCKEP_3";
	public const string ID_SPL_UNLOCKEP_4    	= "YOUR_ACHIEVEMENT_ID_SPL_UNLOCKEP_4";
	public const string ID_INC_PUMPKINS_25   	= "YOUR_ACHIEVEMENT_ID_INC_PUMPKINS_25";
	public const string ID_INC_OLIVE_1000    	= "YOUR_ACHIEVEMENT_ID_INC_OLIVE_1000";
	public const string ID_SPL_FACEBOOKCONNECT  = "YOUR_ACHIEVEMENT_ID_SPL_FACEBOOKCONNECT";
	public const string ID_INC_X5COMBO_100    	= "YOUR_ACHIEVEMENT_ID_INC_X5COMBO_100";
	public const string ID_INC_BAGSLICE_100    	= "YOUR_ACHIEVEMENT_ID_INC_BAGSLICE_100";
	public const string ID_SPL_UNLSWORDABILITIES= "YOUR_ACHIEVEMENT_ID_SPL_UNLSWORDABILITIES";
	public const string ID_SPL_UPGRADEFULLSWORD = "YOUR_ACHIEVEMENT_ID_SPL_UPGRADEFULLSWORD";
	public const string ID_SPL_DELETEALLLIVES   = "YOUR_ACHIEVEMENT_ID_SPL_DELETEALLLIVES";
	
	public static void Increment( string id, int value ) {
		// Passes id and value on unchanged, with no check here for a null id or a zero or negative
		// value.
		GooglePlayServices.getSingleton().AchievementIncrement( id, value );
	}
	public static void Unlock(string id) {
		// Sends only the ID, with no progress amount, unlike Increment.
		GooglePlayServices.getSingleton().AchievementUnlock( id );
	}
	public static void Reset() {
		// The completion callback ignores resetResult, so callers get no signal of whether the
		// reset succeeded.
		GameCenterPlatform.ResetAllAchievements ((bool resetResult) => {

		});
	}
}

/*
 * Holds the shared animation tuning values: speed constants for dialogs, areas, blades, panels,
 * tutorial, map and menu animations, plus a default gravity vector. It has no methods or state, so
 * a change here affects every animation that reads the matching constant.
 */
#region UsingDirectives


using UnityEngine;

#endregion

public class DefsAnimation
{
	#region Constants & Fields

	private const float SCALE = 1f;

	/// <summary>
	/// Opening and closing use separate values, 3.2 and 4.4, so the two directions can be tuned
	/// apart.
	/// </summary>
	public const float SPEED_DIALOG_ON = 3.2f;
	public const float SPEED_DIALOG_OFF = 4.4f;

	public const float SPEED_AREA_ON = 3.2f;
	public const float SPEED_AREA_OFF = 4.4f;

	public const float SPEED_DIALOG_ITEM_SCALE = 2.5f;

	public const float SPEED_FRIENDAREA_SCROLL = 2.3f;

	public const float SPEED_BLADES_SLIDE_ON = 3f;
	public const float SPEED_BLADES_SLIDE_OFF = 3f;
	public const float SPEED_BLADES_OPEN = 3f;
	public const float SPEED_BLADES_CLOSE = 3f;
	public const float SPEED_BLADES_SCROLL = 3f;

	public const float SPEED_PANEL = 3.7f;
	public const float SPEED_DIMM = 2.1f;

	public const float SPEED_TUTORIALCOOK_SLIDE_ON = 3f;
	public const float SPEED_TUTORIALCOOK_SLIDE_OFF = 3f;
	public const float SPEED_TUTORIALCOOK_BUBBLE_ON = 3f;
	public const float SPEED_TUTORIALCOOK_BUBBLE_OFF = 3f;
	
	public const float SPEED_GOLD_ANIMATION = 4.5f;
	
	/// <summary>
	/// Map speeds range widely, from 0.2 to 4, so each value only makes sense against the animation
	/// that reads it.
	/// </summary>
	public const float SPEED_MAP_SCROLL = 0.2f;
	public const float SPEED_MAP_FRIEND_CLICK_ON = 1f;
	public const float SPEED_MAP_FRIEND_CLICK_OFF = 2f;
	public const float SPEED_MAP_PLAYER_MOVE = 1.2f;
	public const float SPEED_MAP_BOX_OPEN = 4f;
	public const float SPEED_MAP_WATER = 0.5f;
	public const float SPEED_MAP_WAYPOINT_STARS = 2.3f;
	public const float SPEED_MAP_TUTORIALHAND = 1.2f;
	public const float SPEED_MAP_BUTTON_SLIDE_ON = 2.8f;
	public const float SPEED_MAP_BUTTON_SLIDE_OFF = 2.8f;

	public const float SPEED_NOTIFICATION = 3f;

	public const float SPEED_MENU_BAR = 4f;
	public const float SPEED_MENU_SMALLBTN = 4f;
	public const float SPEED_MENU_CLOUDS = 2f;
	public const float SPEED_MENU_BUTTONS = 4f;

	public const float SPEED_MENU_LOGO_MOVE = 2.8f;

	/// <summary>
	/// Vector3 is a struct and can't be a C# constant, so this is static readonly; Vector3.down
	/// times 1300 gives (0, -1300, 0).
	/// </summary>
	public static readonly Vector3 DefaultGravity = Vector3.down * 1300.0f;
	#endregion
}

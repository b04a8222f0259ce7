/*
 * Freezes game time while the pause dialog is shown and restores it on hide, syncs two toggle
 * buttons with the music and sound flags on ScriptAudio, and sets an end-game result.
 */
using UnityEngine;

/// <summary>
/// Paused dialog.
/// </summary>
public class PausedDialog : Dialog
{
	#region Inspector
	[SerializeField]
	private tk2dUIToggleButton buttonMusic;

	[SerializeField]
	private tk2dUIToggleButton buttonSounds;
	#endregion
	
	#region Fields
	private float pauseTimeScale;
	#endregion
	
	#region Methods
	#region Dialog
	protected override void OnShow()
	{
		buttonMusic.IsOn = ScriptAudio.isMusic;
		buttonSounds.IsOn = ScriptAudio.isSounds;

		// Saved so OnHide restores whatever scale was in effect, rather than a fixed 1.
		pauseTimeScale = Time.timeScale;
		Time.timeScale = 0;
	}
	
	protected override void OnHide()
	{
		Time.timeScale = pauseTimeScale;
	}
	#endregion
	#endregion
	
	#region Events
	private void OnToogleMusic(tk2dUIToggleButton button)
	{
		ScriptAudio.isMusic = button.IsOn;
	}

	private void OnToogleSounds(tk2dUIToggleButton button)
	{
		ScriptAudio.isSounds = button.IsOn;
	}
	
	private void OnEndGamePressed()
	{
		ResultState = Dialog.Result.EndGame;
	}
	#endregion
}

/*
 * Shows the level-failed dialog. On the first slide-on it stops the music, plays the failed sound
 * and animates a lost heart leaving the panel's heart icon; the close and retry buttons appear
 * when the heart's clip completes. Later slide-ons show the buttons straight away. Retry sets
 * Result.Retry only while the player has lives left; with none, it opens the no-lives dialog
 * instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using SmartLocalization.Editor;

public class LevelFailedDialog : Dialog {

	[SerializeField] private LocalizedTextMesh levelText;
	[SerializeField] private LocalizedTextMesh failedText;
	[SerializeField] private tk2dSpriteAnimator lifeLostAnimator;
	[SerializeField] protected AudioClip failedSound;
	[SerializeField] private ScaleScript buttonClose;
	[SerializeField] private ScaleScript buttonRetry;
	[SerializeField] private tk2dSprite panelHeart;
	[SerializeField] private Dialog noLivesDialog;
    [SerializeField] private GameObject inputblocker;

    [SerializeField] FriendListArea LevelFriendsListScrollableArea;

    public string FailedLocalizedKey {
		set {
			failedText.LocalizedKey = value;
		}
	}

	public int Level {
		set {
			// Uses the localized "Common.Level" text as a format string, with the level number as
			// its argument.
			levelText.ChangeText(string.Format(LanguageManager.Instance.GetTextValue("Common.Level"), value.ToString()));
		}
	}
	
	public void OnRetryPressed() {
		if (PlayerData.Lives == 0) {
            noLivesDialog.ShowDialog();
		} else {
			ResultState = Result.Retry;
		}
	}

    protected override void OnShow() {
        base.OnShow();
        LevelFriendsListScrollableArea.Show();
    }

    /// <summary>
    /// Never reset, so the life-lost sequence only runs on this object's first slide-on.
    /// </summary>
    bool firstShow = true;
    protected override void OnSlidedOn() {
        if (firstShow) {
            firstShow = false;
            ScriptAudio.StopMusic();
            ScriptAudio.PlaySound(failedSound);
            StartCoroutine(AnimLifeLost());
        } else {
            HandleCompleteDelegate(null, null);
        }
    }
	
	IEnumerator AnimLifeLost() {
        inputblocker.SetActive(true);

        yield return new WaitForSeconds(0.2f);
		// The heart starts at the panel heart's world position, then moves in local space to (0,
		// -48, 0) while its scale pops in over 0.5 s of real time.
		lifeLostAnimator.transform.position = panelHeart.transform.position;
		lifeLostAnimator.gameObject.SetActive(true);
		
		Vector3 startPosition = lifeLostAnimator.transform.localPosition;
		Vector3 finalPosition = new Vector3(0, -48, 0);
		float startTime = Time.realtimeSinceStartup;
		
		float t = 0;
		while(t<1) {
			lifeLostAnimator.transform.localPosition = Vector3.Lerp(startPosition, finalPosition, t);
			lifeLostAnimator.transform.localScale = myTween.easeOutBack(Vector3.zero, Vector3.one, t);
			yield return null;
			t = 2*(Time.realtimeSinceStartup - startTime);
		}
		lifeLostAnimator.transform.localPosition = finalPosition;
		lifeLostAnimator.transform.localScale = Vector3.one;			
		
		// The buttons appear from this completion callback, not from the end of the coroutine,
		// while the pulse below runs alongside the clip.
		lifeLostAnimator.AnimationCompleted = HandleCompleteDelegate;
		lifeLostAnimator.Play();
		
		startTime = Time.realtimeSinceStartup;
		t = 0;
		while(t<1) {
			lifeLostAnimator.transform.localScale = myTween.easePulse(Vector3.one, 0.5f, t);
			yield return null;
			t = 2*(Time.realtimeSinceStartup - startTime);
		}
		lifeLostAnimator.transform.localScale = Vector3.one;

        // Input opens after the pulse, which may be before the clip ends and the buttons appear.
        inputblocker.SetActive(false);
    }
	
	
	/// <summary>
	/// The arguments are not used, so OnSlidedOn can pass null for both.
	/// </summary>
	private void HandleCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		buttonClose.Play();
		buttonRetry.Play();
    }
}

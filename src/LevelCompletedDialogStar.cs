/*
 * Reveals one rating star with sound, confetti and a burst. The star and its shine pop in while
 * the shine turns a quarter turn, and then the shine shrinks away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelCompletedDialogStar : MonoBehaviour {
	[SerializeField]
	private tk2dSprite star;
	[SerializeField]
	private tk2dSprite shine;
	[SerializeField]
	private AudioClip starSound;
	[SerializeField]
	private AudioClip confettySound;
	[SerializeField]
	private ParticleSystem confettyLeft;
	[SerializeField]
	private ParticleSystem confettyRight;
	[SerializeField]
	private ParticleSystem burst;

	public void Show() {
		// Only an inactive star runs the reveal, so calling Show again on a shown star does
		// nothing.
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);

			ScriptAudio.PlaySound(starSound);
            ScriptAudio.PlaySound(confettySound);
            StartCoroutine(AnimShowStar());
			
			confettyLeft.Play();
			confettyRight.Play();
			burst.Play();
		}
	}

	/// <summary>
	/// The pop takes 0.5 s, since t rises by 2 per second, and keeps z at 1. The shine then shrinks
	/// over 1 s while AnimRotateShine, which runs for 2 s, keeps turning it.
	/// </summary>
	private IEnumerator AnimShowStar() {
        StartCoroutine(AnimRotateShine());

		float t = 0;
		while (t < 1) {
			Vector3 newScale = myTween.easeOutBack(Vector3.zero, Vector3.one, t);
			newScale.z = 1;
			star.transform.localScale = newScale;
			shine.transform.localScale = newScale;
			yield return null;
			t += 2*Time.deltaTime;
		}
		star.transform.localScale = Vector3.one;
		shine.transform.localScale = Vector3.one;

		t = 0;
		while (t < 1) {
			shine.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, t);
			yield return null;
			t += Time.deltaTime;
		}
	}

	private IEnumerator AnimRotateShine() {
		float t = 0;
		while (t < 1) {
			shine.transform.localRotation = Quaternion.Euler(0,0,90*t);
			yield return null;
			t += 0.5f*Time.deltaTime;
		}
	}
}

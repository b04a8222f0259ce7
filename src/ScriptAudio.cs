/*
 * Plays background music and one-shot sounds, with music and sound on/off flags saved in
 * PlayerPrefs. The static constructor builds an object that survives scene loads and carries the
 * listener, the single music source and a coroutine host. PlayMusic records the clip and, while
 * music is on, cross-fades to it through ChangeMusic. Turning music off stops playback, and
 * turning it back on replays the last requested clip.
 */
using System.Collections;
using UnityEngine;

public static class ScriptAudio
{
	/// <summary>
	/// Kept even while music is off, so re-enabling music can resume it.
	/// </summary>
	private static AudioClip lastPlayedMusic;
	private static AudioSource audioSource;
	private static MonoBehaviour _coroutineObject;
	private static bool _isMusic;
	private static bool _isSounds;
	
	public static bool isMusic
	{
		get{ return _isMusic; }
		set
		{
			_isMusic = value;			
			PlayerPrefs.SetInt("isMusic", value ? 1 : 0);
			if (value)
			{
				PlayMusic(lastPlayedMusic);
			}
			else
			{
				StopMusic();
			}
		}
	}

	public static bool isSounds
	{
		get{ return _isSounds; }
		set
		{
			_isSounds = value;
			PlayerPrefs.SetInt("isSounds", value ? 1 : 0);
		}
	}
	
	static ScriptAudio()
	{
		// Both flags default to on when nothing has been saved yet.
		_isSounds = PlayerPrefs.GetInt("isSounds", 1) != 0;
		_isMusic = PlayerPrefs.GetInt("isMusic", 1) != 0;
		
		GameObject obj = new GameObject("AudioObject");
		obj.AddComponent<AudioListener>();
		audioSource = obj.AddComponent<AudioSource>();
		_coroutineObject = obj.AddComponent<CoroutineHolder>();
		Object.DontDestroyOnLoad(obj);
	}
	
	public static void PlayMusic(AudioClip music)
	{
		lastPlayedMusic = music;
		
		// Asking for the clip already loaded does nothing. Stopping coroutines first cancels a
		// fade that is still running, so two fades never fight over the volume.
		if (isMusic && music != audioSource.clip)
		{
            _coroutineObject.StopAllCoroutines();
            _coroutineObject.StartCoroutine(ChangeMusic(music));
		}
    }

	public static void StopMusic()
	{
		_coroutineObject.StopAllCoroutines();
		// Clearing the clip makes the next PlayMusic call start again, even for the same clip.
		audioSource.clip = null;
		audioSource.Stop();
	}
	
	public static void PlaySound(AudioClip audioClip)
	{
		if (isSounds && audioClip != null)
		{
			AudioSource.PlayClipAtPoint(audioClip, Vector3.zero);
		}
	}
	
	private static IEnumerator ChangeMusic (AudioClip music)
	{		
		// Real time keeps fades moving when Time.timeScale is 0. With t = 0.5 × elapsed, each fade
		// takes 2 seconds, so after 1 second the volume is 0.5.
		float startTime = Time.realtimeSinceStartup;				
		
		// When nothing is loaded, the fade-out is skipped and the new clip fades in at once.
		if (audioSource.clip != null)
		{
			float t = 0f;
			while (t < 1f)
			{
				audioSource.volume = 1f - t;
				yield return null;
				t = 0.5f*(Time.realtimeSinceStartup - startTime);
			}
		}
		
		audioSource.volume = 0f;
		audioSource.clip = music;
		audioSource.Play();
		audioSource.loop =true;
		yield return null;
		
		startTime = Time.realtimeSinceStartup;
		
		{
			float t = 0f;
			while (t < 1f)
			{
				audioSource.volume = t;
				yield return null;
				t = 0.5f*(Time.realtimeSinceStartup - startTime);
			}
		}
		audioSource.volume = 1f;
		yield return null;
	}
}

/*
 * Runs the main menu scene. Awake picks a quality tier and hands the Facebook button and settings
 * dialog to SocialWrapper. Start does one-time app setup behind a static flag: language, update
 * downloads, analytics, a persistent cross-scene object and a pending money grant. After that the
 * menu answers Escape, background taps and button messages with coroutines that slide the buttons,
 * logo and menu bar. The isAnimation flag lets only one of Play, ShowMenuBar or HideMenuBar start
 * a transition at a time.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;

public class SceneMenuController : MonoBehaviour {
	
	[SerializeField] SettingsDialog DialogSettings;
	[SerializeField] FacebookDialog facebookDialog;
	[SerializeField] ResetDataDialog resetDataDialog;
	[SerializeField] QuitDialog quitDialog;
	[SerializeField] ScriptMenuBar menuBar;
	[SerializeField] ScriptMenuButton settingsButton;
	[SerializeField] GameObject playButton;
	[SerializeField] GameObject facebookButton;
	[SerializeField] GameObject gameLogo;
	[SerializeField] GameObject clouds;
	[SerializeField] ScriptDimm dimm;
	[SerializeField] AudioClip music;
	
	/// <summary>
	/// Cleared when a show or hide coroutine finishes; Play never clears it because the scene is
	/// replaced.
	/// </summary>
	bool isAnimation = false;
	/// <summary>
	/// Set only inside the first-start block, so on later visits it stays false and Escape handling
	/// and SocialWrapper.Init stay enabled.
	/// </summary>
	bool isOldVersion = false;
	
	void Awake() {
		SetAutoQualityLevel();
		if(PlayerPrefs.GetInt("facebook_connect", 0) == 1) {
			facebookButton.SetActive(false);
		}
		
		SocialWrapper.btnFacebook = facebookButton;
		SocialWrapper.DialogSettings = DialogSettings;
	}
	
	/// <summary>
	/// Three tiers. Up to 128 MB of graphics memory gets half-resolution textures, 60 Hz physics
	/// and 30 fps. From 129 to 256 MB the result is the same unless there are more than two cores.
	/// Anything larger gets full textures, 120 Hz physics and 60 fps. For example, 256 MB with 4
	/// cores lands on the high tier, and 256 MB with 2 cores on the low one.
	/// </summary>
	void SetAutoQualityLevel()
	{		
		if (SystemInfo.graphicsMemorySize <= 128) {
			QualitySettings.masterTextureLimit = 1;
			Time.fixedDeltaTime = 1f / 60f;
			Application.targetFrameRate = 30;
		}else{
			if (SystemInfo.graphicsMemorySize <= 256){
				if(SystemInfo.processorCount>2){
					QualitySettings.masterTextureLimit = 0;
					Time.fixedDeltaTime = 1f / 120f;
					Application.targetFrameRate = 60;

				}else{
					QualitySettings.masterTextureLimit = 1;
					Time.fixedDeltaTime = 1f / 60f;
					Application.targetFrameRate = 30;
				}
			}else{
				QualitySettings.masterTextureLimit = 0;
				Time.fixedDeltaTime = 1f / 120f;
				Application.targetFrameRate = 60;
			}
		}
	}
	
	/// <summary>
	/// Static, so it survives scene reloads; it is cleared only when a connection was present, so
	/// without one the whole block runs again on the next Start.
	/// </summary>
	private static bool bFirstStart = true;
	
	// Use this for initialization
	void Start () {
		if (GooglePlayServices.getSingleton().ShouldAutoConnect())
		{
			GooglePlayServices.getSingleton().Connect("FirstStart");
		}
		if(bFirstStart)
		{
			SetLanguage();
			
			if(Common.IsInternetConnection){
				// Offline, isOldVersion stays false and no reset dialog is shown.
				isOldVersion = resetDataDialog.isOldVersion();
				
				ScriptPriceUpdater.Initialise();
				ScriptLevelUpdater.Download();
				
				bFirstStart = false;
			}
			
			Analytics.LogApplicationStart();
			
			GameObject crossSceneController = new GameObject("CrossSceneController");
			crossSceneController.AddComponent<CrossSceneController>();
			DontDestroyOnLoad(crossSceneController);
			
			if(isOldVersion) {
				StartCoroutine(ShowResetDataDialog());
			}
			// The stored amount is added once and the key zeroed so it is not granted again.
			if(PlayerPrefs.GetInt("compfrupdte",0) > 0)
			{
				PlayerData.AddMoney(PlayerPrefs.GetInt("compfrupdte",0));
				PlayerPrefs.SetInt("compfrupdte",0);
			}
		}
		if(!isOldVersion)
		{
			SocialWrapper.Init(facebookDialog);
		}
		ScriptAudio.PlayMusic(music);
	}		

	/// <summary>
	/// Two yielded frames push the dialog past the scene's first frames; Init, ShowDialog and
	/// resetData then run in that order.
	/// </summary>
	IEnumerator ShowResetDataDialog() {
		yield return null;
		yield return null;
		resetDataDialog.Init();
		resetDataDialog.ShowDialog();
		resetDataDialog.resetData();
	}
	
	/// <summary>
	/// The saved user choice wins, then the system language if supported, else English; the chosen
	/// code also becomes the default.
	/// </summary>
	void SetLanguage() {
		LanguageManager.SetDontDestroyOnLoad();
		string language = PlayerPrefs.GetString("user_lang", string.Empty);
		if(!language.Equals(string.Empty)) {
			LanguageManager.Instance.ChangeLanguage(language);
			LanguageManager.Instance.defaultLanguage = language;
		} else {
			string sys_language = LanguageManager.Instance.GetSupportedSystemLanguageCode();
			if(LanguageManager.Instance.IsLanguageSupported(sys_language)) {
				LanguageManager.Instance.ChangeLanguage(sys_language);
				LanguageManager.Instance.defaultLanguage = sys_language;
			} else {				
				LanguageManager.Instance.ChangeLanguage("en");
				LanguageManager.Instance.defaultLanguage = "en";
			}
		}
	}

	void Update () {
		// An open dialog is closed first, otherwise an open menu bar is hidden. The quit dialog
		// appears only when the bar is neither on nor Showing, so Escape during the show animation
		// is ignored.
		if(Input.GetKeyDown(KeyCode.Escape) && !isOldVersion) {
			Dialog dialog = Dialog.GetActiveDialog();
			if(dialog == null) {
				if(menuBar.state == ScriptMenuBar.State.On) {
					HideMenuBar();
				} else if(menuBar.state != ScriptMenuBar.State.Showing) {
					quitDialog.ShowDialog();
				}
			} else {
				dialog.CloseDialog();
			}
		}
	}
	
	/// <summary>
	/// Same as Escape, except it never opens the quit dialog.
	/// </summary>
	void BackgroundTap() {
		Dialog dialog = Dialog.GetActiveDialog();
		if(dialog == null) {
			if(menuBar.state == ScriptMenuBar.State.On) {
				HideMenuBar();
			}
		} else {
			dialog.CloseDialog();
		}
	}
	
	void ConnectToFacebook() {
		SocialWrapper.Login(SocialWrapper.ConnectLocation.Menu);
	}
	
	void Play() {
		if(!isAnimation) {
			isAnimation = true;
			// Disabling the collider ignores further taps; StopAllCoroutines cancels any other
			// coroutine on this object.
			playButton.collider.enabled = false;
			StopAllCoroutines();
			StartCoroutine(AnimPlay());
		}
	}
	
	/// <summary>
	/// Only the logo move is awaited. A player with no scores goes straight to level 1 with one try
	/// charge added; everyone else goes to the map. The LoadingScript fields are set before
	/// sceneLoading loads.
	/// </summary>
	IEnumerator AnimPlay() {
		settingsButton.Hide();
		StartCoroutine(HidePlayButton());
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(HideFacebookButton());
		yield return new WaitForSeconds(0.3f);
		StartCoroutine(AnimClouds());
		yield return StartCoroutine(MoveGameLogo(new Vector3(0, gameLogo.transform.localPosition.y, gameLogo.transform.localPosition.z)));
		if(PlayerData.scores.Count < 1) {
			PlayerData.AddTryCharge(1);
			Analytics.LogLevelPlay(1, 0);
			LoadingScript.zemegulaLoading = true;
			LoadingScript.LevelName = "sceneGame";
			LoadingScript.prevScene = LoadingScript.sceneType.Menu;
			PlayerPrefs.SetInt("level", 1);
		} else {
			LoadingScript.zemegulaLoading = true;
			LoadingScript.LevelName = "sceneMap";
			LoadingScript.prevScene = LoadingScript.sceneType.Menu;
		}
		Application.LoadLevel("sceneLoading");
	}
	
	void ShowMenuBar() {
		if(!isAnimation) {
			isAnimation = true;
			StopAllCoroutines();
			StartCoroutine(AnimShowMenuBar());
		}
	}
	
	/// <summary>
	/// Same staggered exit as AnimPlay, but it shows the menu bar instead of fading the clouds, and
	/// isAnimation is cleared once the logo reaches x 0.
	/// </summary>
	IEnumerator AnimShowMenuBar() {
		settingsButton.Hide();
		StartCoroutine(HidePlayButton());
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(HideFacebookButton());
		yield return new WaitForSeconds(0.2f);
		menuBar.Show();
		yield return StartCoroutine(MoveGameLogo(new Vector3(0, gameLogo.transform.localPosition.y, gameLogo.transform.localPosition.z)));
		isAnimation = false;
	}
	
	void HideMenuBar() {
		if(!isAnimation) {
			isAnimation = true;
			StopAllCoroutines();
			StartCoroutine(AnimHideMenuBar());
		}
	}
	
	/// <summary>
	/// Reverses the show: the logo returns to x -200 and the buttons come back, waiting only on the
	/// Facebook button before clearing isAnimation.
	/// </summary>
	IEnumerator AnimHideMenuBar() {
		menuBar.Close();
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(MoveGameLogo(new Vector3(-200, gameLogo.transform.localPosition.y, gameLogo.transform.localPosition.z)));
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(ShowPlayButton());
		yield return new WaitForSeconds(0.1f);
		settingsButton.Show();
		yield return StartCoroutine(ShowFacebookButton());
		isAnimation = false;
	}
	
	/// <summary>
	/// x 880 is hidden and 380 shown. t grows after each drawn frame, so the last drawn t is below
	/// 1, and the final assignment snaps onto the target.
	/// </summary>
	IEnumerator HidePlayButton() {
		Vector3 startPosition = playButton.transform.localPosition;
		Vector3 finalPosition = new Vector3(880, startPosition.y, startPosition.z);
		float t = 0f;
		while(t < 1) {
			playButton.transform.localPosition = myTween.easeInBack(startPosition, finalPosition, t);
			yield return null;
			t += DefsAnimation.SPEED_MENU_BUTTONS*Time.deltaTime;
		}
		playButton.transform.localPosition = finalPosition;
	}
	
	IEnumerator ShowPlayButton() {
		Vector3 startPosition = playButton.transform.localPosition;
		Vector3 finalPosition = new Vector3(380, startPosition.y, startPosition.z);
		float t = 0f;
		while(t < 1) {
			playButton.transform.localPosition = myTween.easeOutBack(startPosition, finalPosition, t);
			yield return null;
			t += DefsAnimation.SPEED_MENU_BUTTONS*Time.deltaTime;
		}
		playButton.transform.localPosition = finalPosition;
	}
	
	IEnumerator HideFacebookButton() {
		Vector3 startPosition = facebookButton.transform.localPosition;
		Vector3 finalPosition = new Vector3(880, startPosition.y, startPosition.z);
		float t = 0f;
		while(t < 1) {
			facebookButton.transform.localPosition = myTween.easeInBack(startPosition, finalPosition, t);
			yield return null;
			t += DefsAnimation.SPEED_MENU_BUTTONS*Time.deltaTime;
		}
		facebookButton.transform.localPosition = finalPosition;
	}
	
	IEnumerator ShowFacebookButton() {
		Vector3 startPosition = facebookButton.transform.localPosition;
		Vector3 finalPosition = new Vector3(380, startPosition.y, startPosition.z);
		float t = 0f;
		while(t < 1) {
			facebookButton.transform.localPosition = myTween.easeOutBack(startPosition, finalPosition, t);
			yield return null;
			t += DefsAnimation.SPEED_MENU_BUTTONS*Time.deltaTime;
		}
		facebookButton.transform.localPosition = finalPosition;
	}
	
	/// <summary>
	/// Starts from the logo's current position, so an interrupted move continues toward the new
	/// target.
	/// </summary>
	IEnumerator MoveGameLogo(Vector3 finalPosition) {
		Vector3 startPosition = gameLogo.transform.localPosition;
		float t = 0f;
		while(t < 1) {
			gameLogo.transform.localPosition = myTween.easeOutBack(startPosition, finalPosition, t);
			yield return null;
			t += DefsAnimation.SPEED_MENU_LOGO_MOVE*Time.deltaTime;
		}
		gameLogo.transform.localPosition = finalPosition;
	}
	
	IEnumerator AnimClouds() {
		Color startColor = clouds.renderer.material.color;
		Color finalColor = new Color(startColor.r, startColor.g, startColor.b, 0f);
		float t = 0f;
		while(t < 1) {
			clouds.renderer.material.color = Color.Lerp(startColor, finalColor, t);
			yield return null;
			t += DefsAnimation.SPEED_MENU_CLOUDS*Time.deltaTime;
		}
		clouds.renderer.material.color = finalColor;
	}
}

/*
 * Slides a menu bar in from the left and back out, offering music and sound toggles plus a
 * settings or exit button chosen by the current scene. Start copies the audio flags into the
 * toggles, picks the button, subscribes to the settings dialog, then hides the bar one frame later
 * in state Off. Show and Close check the state and restart the slide coroutine, so a reversal
 * mid-slide continues from the current position. ShowSettings and GoToMenu record an action that
 * AnimHide runs once the bar is fully off-screen.
 */
using UnityEngine;

public class ScriptMenuBar : MonoBehaviour
{
    // Typedefs.

	private enum OnHideAction { None, ShowSettings, LoadSceneMenu }
        
    /// <summary>
    /// States cycle Off, Showing, On, Closing and back to Off; Show and Close use them to ignore
    /// repeated calls.
    /// </summary>
    public enum State { Off, Showing, On, Closing }
    
    // Variables serializable in the UnityEngine.
    
    [SerializeField] private SettingsDialog settingsDialog;
    [SerializeField] private ScriptMenuButton backButton;
    [SerializeField] private tk2dUIToggleButton musicButton; 
    [SerializeField] private tk2dUIToggleButton SoundsButton;
    [SerializeField] private tk2dUIItem settingsButton; 
    [SerializeField] private tk2dUIItem exitButton; 
    [SerializeField] private AudioClip slideOnSound;
    [SerializeField] private AudioClip slideOffSound;
    
    // Properties.
    
    public State state { get; private set; }
    
    // Variables.
    
    private OnHideAction onHideAction;

    //----------------------------------------------------------------
    // MonoBehaviour unity methods.
    //----------------------------------------------------------------
    
    private System.Collections.IEnumerator Start()
    {
	    musicButton.IsOn = ScriptAudio.isMusic;	    
	    SoundsButton.IsOn = ScriptAudio.isSounds;	    

	    // In the scene that the exit button loads, the exit button is hidden and the settings
	    // button is shown instead.
	    if (Application.loadedLevelName == "sceneMenu")
	    {
            settingsButton.gameObject.SetActive(true);
            exitButton.gameObject.SetActive(false);	    
	    }
	    else
	    {
            settingsButton.gameObject.SetActive(false);
            exitButton.gameObject.SetActive(true);	    
	    }
        		    
        if (settingsDialog != null)
        {
            settingsDialog.OnStatusChanged += OnSettingsDialogStatusChanged;
        }

		// Setup runs on the first frame and the object is deactivated on the next; setting Off
		// here lets the first Show pass its check.
		yield return null;

		state = State.Off;
		gameObject.SetActive(false);
    }

    private void OnSettingsDialogStatusChanged(Dialog sender) 
    {
        // The bar returns only once the dialog has fully reached Off and its result is Close.
        if (sender.CurrentState == Dialog.State.Off && sender.ResultState == Dialog.Result.Close)
        {
            Show();
        }
    }

    //----------------------------------------------------------------
    // Show 
    //----------------------------------------------------------------
    
    public void Show()
    {
        if (state == State.Off || state == State.Closing)
        {
            state = State.Showing;
            gameObject.SetActive(true);
            
            // Stops a running AnimHide so it cannot later deactivate the bar or run its pending
            // action after the bar has started showing again.
            StopAllCoroutines();
            backButton.Show();
            StartCoroutine(AnimShow());

            ScriptAudio.PlaySound(slideOnSound);
        }
    }
    
    private System.Collections.IEnumerator AnimShow()
    {
        Vector3 startPosition = transform.localPosition;        
        Vector3 finalPosition = new Vector3(0, startPosition.y, startPosition.z);  
        
        // t grows by speed times frame time; a speed of 2 with 0.02 s frames adds 0.04 per frame,
        // about 25 frames. The loop stops just short of 1, so the position is snapped afterwards.
        for (float t = 0f; t < 1f; t += DefsAnimation.SPEED_MENU_BAR * Time.deltaTime)
        {
            transform.localPosition = myTween.easeOutBack(startPosition, finalPosition, t);

            yield return null;
        }
        
        transform.localPosition = finalPosition;

        state = State.On;
    }

   //----------------------------------------------------------------
   // Close
   //----------------------------------------------------------------
    
    public void Close()
    {
        if (state == State.On || state == State.Showing)
        {
            state = State.Closing;
            
            // A plain Close does nothing after hiding; callers that want an action set it after
            // Close returns.
            onHideAction = OnHideAction.None;

            backButton.Hide();

            // Coroutines cannot start on an inactive object, so the slide is started only while
            // the bar is active.
            if (gameObject.activeSelf)
            {
                StopAllCoroutines();
                StartCoroutine(AnimHide());
            }

            ScriptAudio.PlaySound(slideOffSound);
        }
    }
    
    private System.Collections.IEnumerator AnimHide()
    {
        Vector3 startPosition = transform.localPosition;        
        // Only x changes: the bar ends at local x of -230, and y and z keep their current values.
        Vector3 finalPosition = new Vector3(-230, startPosition.y, startPosition.z);
        
        for (float t = 0f; t < 1f; t += DefsAnimation.SPEED_MENU_BAR * Time.deltaTime)
        {
            transform.localPosition = myTween.easeInBack(startPosition, finalPosition, t);

            yield return null;
        }
        
        transform.localPosition = finalPosition;

        // The action waits until the slide has finished so the bar is off-screen before the dialog
        // opens or the scene changes.
        switch (onHideAction)
        {
            case OnHideAction.ShowSettings:
                settingsDialog.ShowDialog();
                break;
            case OnHideAction.LoadSceneMenu:
                LoadingScript.zemegulaLoading = true;
                LoadingScript.LevelName = "sceneMenu";
                LoadingScript.prevScene = LoadingScript.sceneType.Menu;

                Application.LoadLevel("sceneLoading");
                break;
        }
        
        gameObject.SetActive(false);
        
        state = State.Off;
    }
    
    //----------------------------------------------------------------
    // OnMusicButtonClick
    //----------------------------------------------------------------
    
    private void ToggleMusic(tk2dUIToggleButton button)
    {
        // The global flag is what Start reads back, so the toggle matches it in every scene.
        ScriptAudio.isMusic = button.IsOn;
    }

    //----------------------------------------------------------------
	// SoundsButtonClick
	//----------------------------------------------------------------

	private void ToggleSounds(tk2dUIToggleButton button)
	{
        ScriptAudio.isSounds = button.IsOn;
	}

    //----------------------------------------------------------------
    // OnSettingsButtonClick
    //----------------------------------------------------------------
    
    private void ShowSettings()
    {
        Close();
        // Must come after Close, which resets onHideAction to None; if Close ignored the call, the
        // value waits for the next hide.
        onHideAction = OnHideAction.ShowSettings;
    }
    
    //----------------------------------------------------------------
    // OnExitButtonClick
	//----------------------------------------------------------------
    
    private void GoToMenu()
    {
        Close();
        // Same order as ShowSettings, so the menu scene loads only after the bar has slid away.
        onHideAction = OnHideAction.LoadSceneMenu;
    }
}

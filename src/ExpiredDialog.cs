/*
 * Shows the play-on offer when a level ends without success, in one of three variants, and turns
 * the player's choice into a ResultState for the Dialog base. Init picks the content block, the
 * bonus icon and the video button's type. OnShow then hides both bonus icons, and OnSlidedOn pops
 * the matching one back in after a delay, but only while the play-on button is active. Pressing
 * play-on opens the buy dialog when gold is short; otherwise it spends the gold and sets
 * Result.PlayOn once PanelArea reports its animation ended. A watched video ad sets Result.Refill
 * instead and counts toward PlayOnVideoCounter.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public class ExpiredDialog : Dialog {
	public enum DialogType {
		OutOfIngredients,
        Orders,
        IngredientsFall
	}
	DialogType dialogType;
	[SerializeField]
	private ExpiredDialogContent contentOutOfIngredients;
    [SerializeField]
    private ExpiredDialogContent contentIngredientsFall;
    [SerializeField]
    private ExpiredDialogContent contentOrdersFail;
    [SerializeField]
    private BuyDialog buyDialog;
    [SerializeField]
    private tk2dSprite goldIcon;
    [SerializeField]
    private EasyFontTextMesh PlayOnPrice;
    [SerializeField]
    private GameObject playOnObject;
    [SerializeField]
    private GameObject forObject;
    [SerializeField]
    private tk2dSprite playOnBonusIcon_Count;
    [SerializeField]
    private tk2dSprite playOnBonusIcon_Lives;
    [SerializeField]
    private VideoButton buttonVideo;
    [SerializeField]
    private GameObject buttonPlayOn;

    /// <summary>
    /// Keeps its initial value until the first hide, when OnHide replaces it with the video
    /// button's analytics state; later hides leave it unchanged.
    /// </summary>
    public string hasVideo = "IdontKnow";

    void Start() {
        // The Korean layout hides the "for" object, puts the play-on label below and the price
        // above it; other languages put the label on top and the price below and to the right.
        if(LanguageManager.Instance.LoadedLanguage == "ko-KR") {
            forObject.gameObject.SetActive(false);
            playOnObject.transform.localPosition = new Vector3(0,-20,-3);
            PlayOnPrice.transform.localPosition = new Vector3(0, 20, -3);
        } else {
            forObject.gameObject.SetActive(true);
            playOnObject.transform.localPosition = new Vector3(0, 20, -3);
            PlayOnPrice.transform.localPosition = new Vector3(47, -20, -3);
        }
        // The shown price, the gold check in OnPlayOnPressed and the amount removed in PlayPressed
        // use the same figure, so all three must change together.
        PlayOnPrice.Text = 3440.ToString();

        // The counter is only reset here, so once a video has been watched the button stays
        // disabled on every later show of this dialog object.
        PlayOnVideoCounter = 0;
        buttonVideo.OnVideoAdWatched += delegate {
            ResultState = Result.Refill;
            PlayOnVideoCounter++;
        };
    }

	public void Init(DialogType dialogType, string taskTarget = "") {
		this.dialogType = dialogType;

		contentOutOfIngredients.gameObject.SetActive(false);
        contentOrdersFail.gameObject.SetActive(false);
        contentIngredientsFall.gameObject.SetActive(false);
        // IngredientsFall ignores taskTarget; the other two cases write it into their content's
        // target text.
        switch (dialogType) {
			case DialogType.OutOfIngredients:
				contentOutOfIngredients.gameObject.SetActive(true);
				contentOutOfIngredients.TargetValue = taskTarget;
                playOnBonusIcon_Count.gameObject.SetActive(true);
                buttonVideo.SetPlayonType(VideoButton.PlayOnType.Ingredients);
				break;
            case DialogType.Orders:
                contentOrdersFail.gameObject.SetActive(true);
                contentOrdersFail.TargetValue = taskTarget;
                playOnBonusIcon_Count.gameObject.SetActive(true);
                buttonVideo.SetPlayonType(VideoButton.PlayOnType.Ingredients);
                break;
            case DialogType.IngredientsFall:
                contentIngredientsFall.gameObject.SetActive(true);
                playOnBonusIcon_Lives.gameObject.SetActive(true);
                buttonVideo.SetPlayonType(VideoButton.PlayOnType.Xxx);
                break;
        }
    }

    public int PlayOnVideoCounter { get; private set; }

    /// <summary>
    /// Runs after Init has activated a bonus icon; both icons are hidden here so that OnSlidedOn
    /// can pop the right one in.
    /// </summary>
    protected override void OnShow() {
        playOnBonusIcon_Count.gameObject.SetActive(false);
        playOnBonusIcon_Lives.gameObject.SetActive(false);
        if (PlayOnVideoCounter > 0) {
            buttonVideo.ForceDisabled();
        }
    }

    protected override void OnHide() {
        if (hasVideo == "IdontKnow") {
            hasVideo = buttonVideo.GetVideoStateForAnalytics();
        }
    }

    protected override void OnSlidedOn() {
        if (buttonPlayOn.activeSelf) {
            switch (dialogType) {
                case DialogType.OutOfIngredients:
                    StartCoroutine(PlayOnIconAnimation(playOnBonusIcon_Count));
                    break;
                case DialogType.Orders:
                    StartCoroutine(PlayOnIconAnimation(playOnBonusIcon_Count));
                    break;
                case DialogType.IngredientsFall:
                    StartCoroutine(PlayOnIconAnimation(playOnBonusIcon_Lives));
                    break;
            }
        }
    }


    /// <summary>
    /// Waits 0.6 s, then grows the icon from zero to full size with an overshoot over 0.5 s, since
    /// t is twice the elapsed seconds. It uses real time, so Time.timeScale neither slows nor stops
    /// it.
    /// </summary>
    IEnumerator PlayOnIconAnimation(tk2dSprite icon) {
        float startTime = Time.realtimeSinceStartup;

        float wait = 0;
        while (wait < 0.6f) {
            yield return null;
            wait = Time.realtimeSinceStartup - startTime;
        }

        icon.gameObject.SetActive(true);

        startTime = Time.realtimeSinceStartup;

        float t = 0;
        while (t < 1) {
            icon.transform.localScale = myTween.easeOutBack(Vector3.zero, Vector3.one, t);
            yield return null;
            t = 2 * (Time.realtimeSinceStartup - startTime);
        }
        icon.transform.localScale = Vector3.one;
    }

    public void OnPlayOnPressed() {
		if (PlayerData.gold < 3440) {
			buyDialog.ShowDialog(BuyDialog.StoreLocation.PlayOn);
		} else {
			StartCoroutine(PlayPressed());
		}
	}
	

	/// <summary>
	/// The flag is cleared before spending so that a true value left from an earlier animation
	/// cannot end the wait at once. It is cleared again afterwards so the next wait also starts
	/// from false.
	/// </summary>
	IEnumerator PlayPressed() {
		PanelArea.AnimationEnded = false;
		PlayerData.RemoveMoney(3440, goldIcon.transform.position);
		Analytics.LogContinuePurchased(3440);
		while (!PanelArea.AnimationEnded) {
			yield return null;
		}
		ResultState = Result.PlayOn;
		PanelArea.AnimationEnded = false;
		yield return null;
	}
}

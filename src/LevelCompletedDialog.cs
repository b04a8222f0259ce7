/*
 * Shows the level-completed rewards: up to three reward lines, each worth coins from a static
 * table. Their values are summed into a total that counts up on screen and may be multiplied for a
 * first win before being paid. The caller runs Init, then AddReward for each earned reward, then
 * shows the dialog. The first slide-on starts AnimReward, which reveals each line, waits for every
 * line to report its value, applies the multiplier, pays through PlayerData.AddMoney and only then
 * plays the buttons. SkipAnimation drops the waits and effects from that sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

public class LevelCompletedDialog : Dialog {
	/// <summary>
	/// Each reward kind's ordinal indexes rewardsMap, and its name after "Reward." forms the
	/// localization key shown for it.
	/// </summary>
	public enum RewardType {
		None,//0
		AllSliced,//1
		YouPassedPaolo,//2
		TheTrophyIsYours,//3
		MoreThanSliced65,//4
		YouPassedTheLevel,//5
		DeliciousPizzas,//6
		TinyBonusWave,//7
		NoBonusWave,//8
		InBonusWave25,//9
		InBonusWave15,//10
		NoRottenFruitHit,//11
		MadeCombos5,//12
		MadeCombos10,//13
		AfewGoodCombos,//14
		ComboX5,//15
		ComboX4,//16
		ComboX3,//17
		ComboChain,//18
		NoCombo,//19
		VideoStar,//20
		OnlyOneBonusEggplant,//21
		NoBonusEggplant,//22
		TrashMaster,//23
		BurnedIngredientsHit10,//24
		IceCubesHit15,//25
		ComboX6,//26
		ComboX7,//27
		ComboX8,//28
		ComboX9,//29
		ComboX10,//30
		ComboX11,//31
		MadeCombos15,//32
		MadeCombos20,//33
		MadeCombos25,//34
		MadeCombos30,//35
		IceCubesHit20,//36
		NoMoneyBag,//37
		OneMoneyBag,//38
		TwoMoneyBags,//39
		ThreeMoneyBags,//40
		FiveMoneyBags,//41
		ChainStartedX3,//42
		MegaChain,//43
		GigaChain,//44
		UltraChain,//45
		ExtremeChain,//46
		ChainLoser,//47
		NoBombHit,//48
		AllDeflectsUsed,//49
		ExtremeChains2,//50
		TwoEggplantsOfSameKind,//51
		TwoEggplantsAtOnce,//52
		ThreeEggplantsAtOnce,//53
		ThreeFreezes,//54
		ThreeFreedoms,//55
		ThreeDoubles,//56
		AllThreeEggplants,//57
		PumpkinBombs4,//58
		BonusWaveMaster,
		WholeBonusWaveSliced,
		OliveKiller
	}
	
	/// <summary>
	/// Factor applied to the total on a first win, both in GetTotalReward and in AnimReward's final
	/// step.
	/// </summary>
	private const int FIRSTTIMEMULTIPLIER = 5;

	/// <summary>
	/// Coin value per RewardType, indexed by the enum's ordinal. The list is static, so
	/// SetRewardByType changes the value for every instance.
	/// </summary>
	private static List<int> rewardsMap;
	
	[SerializeField]
	private LevelRewardItem[] rewardItems;
	[SerializeField]
	private EasyFontTextMesh totalRewardValue;
	[SerializeField]
	private EasyFontTextMesh firstTimeWinText;
	[SerializeField]
	private tk2dSprite multiplierSprite;
	[SerializeField]
	private ScaleScript buttonNext;
	[SerializeField]
	private ScaleScript buttonRetry;
	[SerializeField]
	private ScaleScript buttonClose;
	[SerializeField]
	private PanelArea panel;
	[SerializeField]
	private AudioClip rewardSound;

	/// <summary>
	/// Number of slots filled by AddReward since Init, at most three.
	/// </summary>
	private int rewardCounter = 0;
	/// <summary>
	/// Number of slots whose Show callback has run; AnimReward waits until this equals
	/// rewardCounter.
	/// </summary>
	private int rewardsCounted = 0;
	private bool firstTimeMultiplier;
	/// <summary>
	/// Coins per second that Update adds to currentReward; it is zero once the count has caught up.
	/// </summary>
	private float rewardIncrement = 0;
	private int totalReward = 0;
	private float currentReward = 0;
	/// <summary>
	/// True from OnShow until AnimReward finishes.
	/// </summary>
	public bool isFinalAnim = false;
	private bool skipAnimation;

	
	// Static functions ////////////////////////////////////////////////////////

	static LevelCompletedDialog() {
		// Entries are added in enum order, one per RewardType, so each entry's position matches
		// its ordinal; a new enum value needs its entry at the same place.
		rewardsMap = new List<int>();
		
		rewardsMap.Add(0);//None
		rewardsMap.Add(40);//AllSliced
		rewardsMap.Add(50);//YouPassedPaolo
		rewardsMap.Add(35);//TheTrophyIsYours
		rewardsMap.Add(10);//MoreThanSliced65
		rewardsMap.Add(5);//YouPassedTheLevel
		rewardsMap.Add(5);//DeliciousPizzas
		rewardsMap.Add(5);//TinyBonusWave
		rewardsMap.Add(10);//NoBonusWave
		rewardsMap.Add(20);//InBonusWave25
		rewardsMap.Add(15);//InBonusWave15
		rewardsMap.Add(25);//NoRottenFruitHit
		rewardsMap.Add(5);//MadeCombos5
		rewardsMap.Add(10);//MadeCombos10
		rewardsMap.Add(5);//AfewGoodCombos
		rewardsMap.Add(10);//ComboX5
		rewardsMap.Add(5);//ComboX4
		rewardsMap.Add(5);//ComboX3
		rewardsMap.Add(10);//ComboChain
		rewardsMap.Add(10);//NoCombo
		rewardsMap.Add(15);//VideoStar
		rewardsMap.Add(5);//OnlyOneBonusEggplant
		rewardsMap.Add(15);//NoBonusEggplant
		rewardsMap.Add(10);//TrashMaster
		rewardsMap.Add(10);//BurnedIngredientsHit10
		rewardsMap.Add(15);//IceCubesHit15
		rewardsMap.Add(15);//ComboX6
		rewardsMap.Add(20);//ComboX7
		rewardsMap.Add(25);//ComboX8
		rewardsMap.Add(30);//ComboX9
		rewardsMap.Add(35);//ComboX10
		rewardsMap.Add(40);//ComboX11
		rewardsMap.Add(15);//MadeCombos15
		rewardsMap.Add(20);//MadeCombos20
		rewardsMap.Add(25);//MadeCombos25
		rewardsMap.Add(30);//MadeCombos30
		rewardsMap.Add(25);//IceCubesHit20
		rewardsMap.Add(15);//NoMoneyBag
		rewardsMap.Add(5);//OneMoneyBag
		rewardsMap.Add(10);//TwoMoneyBags
		rewardsMap.Add(15);//ThreeMoneyBags
		rewardsMap.Add(25);//FiveMoneyBags
		rewardsMap.Add(15);//ChainStartedX3
		rewardsMap.Add(15);//MegaChain
		rewardsMap.Add(20);//GigaChain
		rewardsMap.Add(25);//UltraChain
		rewardsMap.Add(35);//ExtremeChain
		rewardsMap.Add(10);//ChainLoser
		rewardsMap.Add(20);//NoBombHit
		rewardsMap.Add(15);//AllDeflectsUsed
		rewardsMap.Add(40);//ExtremeChains2
		rewardsMap.Add(10);//TwoEggplantsOfSameKind
		rewardsMap.Add(20);//TwoEggplantsAtOnce
		rewardsMap.Add(25);//ThreeEggplantsAtOnce
		rewardsMap.Add(20);//ThreeFreezes
		rewardsMap.Add(20);//ThreeFreedoms
		rewardsMap.Add(20);//ThreeDoubles
		rewardsMap.Add(20);//AllThreeEggplants
		rewardsMap.Add(25);//PumpkinBombs4
		rewardsMap.Add(30);//BonusWaveMaster
		rewardsMap.Add(1);//WholeBonusWaveSliced
		rewardsMap.Add(1);//OliveKiller
	}

	public static int GetRewardByType(RewardType type) {
		return rewardsMap[(int)type];
	}

	public static void SetRewardByType(RewardType type, int value) {
		rewardsMap[(int)type] = value;
	}


	// Properties //////////////////////////////////////////////////////////////

	private int TotalReward {
		get {
			return totalReward;
		}
		set {
			totalReward = value;
			// The increment makes the display close the gap in half a second: going from 0 to 40
			// gives 80 coins per second. The text shows the target at once, and Update then
			// overwrites it with the counting value.
			rewardIncrement = (totalReward - currentReward) * 2;
			totalRewardValue.Text = value.ToString();
		}
	}

	private float CurrentReward {
		get {
			return currentReward;
		}
		set {
			
			currentReward = value;
			totalRewardValue.Text = ((int)currentReward).ToString();
		}
	}

	
	// Message functions ///////////////////////////////////////////////////////

	void Update() {
		// Stops counting and clamps once the count passes the target in the direction of travel;
		// with a zero increment, Update only rewrites the same text.
		CurrentReward += rewardIncrement * Time.deltaTime;
		if ((rewardIncrement > 0 && CurrentReward > TotalReward) || (rewardIncrement < 0 && CurrentReward < TotalReward)) {
			rewardIncrement = 0;
			CurrentReward = TotalReward;
		}
	}
	
	
	// Public functions ////////////////////////////////////////////////////////

	public void SkipAnimation() {
		skipAnimation = true;
	}


	/// <summary>
	/// This must run before AddReward. It clears the three reward slots, the counter and a skip of
	/// the last animation, and moves Next to the centre when there is no Retry button.
	/// </summary>
	public void Init(bool hasRetry, bool firstTimeMultiplier) {
        firstShow = true;
        skipAnimation = false;
        rewardCounter = 0;
        rewardsCounted = 0;
		this.firstTimeMultiplier = firstTimeMultiplier;
		rewardIncrement = 0;
		totalReward = 0;
		currentReward = 0;
		foreach (LevelRewardItem item in rewardItems) {
			item.Reset();
		}
		totalRewardValue.Text = "0";
		firstTimeWinText.gameObject.SetActive(false);
		multiplierSprite.gameObject.SetActive(false);
		
		if (hasRetry) {
			buttonRetry.gameObject.SetActive(true);
			buttonNext.transform.localPosition = new Vector3(152, buttonNext.transform.localPosition.y, buttonNext.transform.localPosition.z);
		} else {
			buttonRetry.gameObject.SetActive(false);
			buttonNext.transform.localPosition = new Vector3(0, buttonNext.transform.localPosition.y, buttonNext.transform.localPosition.z);
		}
	}

	public void AddReward(RewardType type) {
		// None and any reward after the third are dropped; slots fill in call order.
		if (type != RewardType.None && rewardCounter < 3) {
			rewardItems[rewardCounter].RewardTextKey = "Reward." + type.ToString();
			rewardItems[rewardCounter].RewardValue = GetRewardByType(type);
			++rewardCounter;
		}
	}

	/// <summary>
	/// Sums every slot's value and applies the first-win factor: slots of 40, 10 and 5 with the
	/// multiplier give 55 × 5 = 275.
	/// </summary>
	public int GetTotalReward() {
		int total = 0;
		foreach (LevelRewardItem item in rewardItems) {
			total += item.RewardValue;
		}
		
		return total * (firstTimeMultiplier ? FIRSTTIMEMULTIPLIER : 1);
	}
	
	protected override void OnShow() {
		base.OnShow();
		isFinalAnim = true;
        // The friends list is only shown when its state is Off, so an area that is already on is
        // left alone.
        if (LevelFriendsListScrollableArea.CurrentState == Area.State.Off) {
            LevelFriendsListScrollableArea.Show();
        }
	}

	[SerializeField] FriendListArea LevelFriendsListScrollableArea;
    [SerializeField] GameObject inputblocker;

    /// <summary>
    /// Cleared on the first slide-on and set again by Init, so the reward sequence runs once per
    /// Init and later slide-ons only replay the buttons.
    /// </summary>
    bool firstShow = true;
	protected override void OnSlidedOn() {
        if (firstShow) {
            firstShow = false;
            ScriptAudio.StopMusic();
            StartCoroutine(AnimReward());
        } else {
            buttonClose.Play();
            if (buttonRetry.gameObject.activeSelf) {
                buttonRetry.Play();
            }
            buttonNext.Play();
        }
	}
	
	
	IEnumerator AnimReward() {
        // Input stays blocked for the whole sequence and is released only after the buttons start.
        inputblocker.SetActive(true);

		for (int i = 0; i < rewardCounter; ++i) {
			if(!skipAnimation) {
				yield return new WaitForSeconds(0.5f);
				ScriptAudio.PlaySound(rewardSound);
			}
			// The total is raised in this callback, when the line reports its value, so the
			// on-screen count follows each line. With skipAnimation set, the waits, sound and
			// shake are left out.
			rewardItems[i].Show(skipAnimation, delegate(LevelRewardItem sender) {
				TotalReward += sender.RewardValue;
				rewardsCounted++;
				
				if(!skipAnimation) {
					StartCoroutine(AnimShake(10, 0.4f));
				}
			});

			if(!skipAnimation) {
				yield return new WaitForSeconds(0.2f);
			}
		}
		// A skip can come while a reward still fades in: it is counted before the total is paid.
		while (rewardsCounted < rewardCounter) {
			yield return null;
		}
		if(!skipAnimation) {
			yield return new WaitForSeconds(1f);
		}
		string txt = LanguageManager.Instance.GetTextValue("DialogReward.FirstTimeWin");
		if (firstTimeMultiplier) {
			firstTimeWinText.gameObject.SetActive(true);
			// Types the text one character every 0.02 s. Substring(0, i) stops one character
			// short, so the line after the loop writes the full text; a skip breaks out and jumps
			// straight to it.
			for (int i = 0; i < txt.Length; ++i) {
				if(skipAnimation) {
					break;
				}
				firstTimeWinText.Text = txt.Substring(0, i);
				yield return new WaitForSeconds(0.02f);
			}
			firstTimeWinText.Text = txt;
			
			if(!skipAnimation) {
				yield return new WaitForSeconds(0.3f);
			}
			// Places the multiplier sprite 40 units to the right of the text's estimated width,
			// measured from x = -265 in world space, so it follows the text's length in each
			// language.
			multiplierSprite.transform.position = new Vector3(-265 + firstTimeWinText.GetEstimatedMeshBoundsForString(firstTimeWinText.Text).size.x + 40, multiplierSprite.transform.position.y, multiplierSprite.transform.position.z);
			multiplierSprite.gameObject.SetActive(true);
			ScriptAudio.PlaySound(rewardSound);
			float t = 0;
			// Shrinks the sprite from five times its size down to one and fades it in over about a
			// third of a second, since t rises by 3 per second.
			while (t < 1 && !skipAnimation) {
				multiplierSprite.transform.localScale = Vector3.Lerp(Vector3.one * 5, Vector3.one, t);
				multiplierSprite.color = new Color(multiplierSprite.color.r, multiplierSprite.color.g, multiplierSprite.color.b, Mathf.Lerp(0, 1, t));
				yield return null;
				t += 3 * Time.deltaTime;
			}
			multiplierSprite.transform.localScale = Vector3.one;
			multiplierSprite.color = new Color(multiplierSprite.color.r, multiplierSprite.color.g, multiplierSprite.color.b, 1);
			
			// The setter recomputes the increment, so the displayed count climbs from its current
			// value to five times the total.
			TotalReward *= FIRSTTIMEMULTIPLIER;
			if(!skipAnimation) {
				yield return StartCoroutine(AnimShake(10, 0.4f));
			}
		}
		// The final total is paid at once, even while the displayed number may still be counting
		// up.
		PlayerData.AddMoney(totalReward, totalRewardValue.transform.position);
		// This wait also applies after a skip.
		yield return new WaitForSeconds(0.75f);
		buttonClose.Play();
		if (buttonRetry.gameObject.activeSelf) {
			buttonRetry.Play();
		}
		buttonNext.Play();

        inputblocker.SetActive(false);

        isFinalAnim = false;
	}
	
	
	/// <summary>
	/// Shifts the dialog by a random amount on both axes, at most intensity units and shrinking
	/// linearly to zero over duration seconds, then puts it back where it started.
	/// </summary>
	IEnumerator AnimShake(float intensity, float duration) {
		Vector3 startPosition = transform.localPosition;
		float t = 0;
		while (t < 1) {
			float magnitude = intensity * (1 - t);
			transform.localPosition = startPosition + Vector3.right * Random.Range(-magnitude, magnitude) + Vector3.up * Random.Range(-magnitude, magnitude);
			yield return null;
			t += Time.deltaTime / duration;
		}
		transform.localPosition = startPosition;
	}
	
	public void OnRetryPressed() {
		ResultState = Result.Retry;
	}
	
	public void OnNextPressed() {
		ResultState = Result.Next;
	}
}

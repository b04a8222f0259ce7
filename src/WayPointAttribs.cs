/*
 * Drives one level marker on the map. Awake collects friend unlock requests for this level into
 * Players and marks it as a bonus level if a sword feature unlocks there. UpdateWaypoint then sets
 * sprites, lock gate, materials and label from State, Locked and Open. Callers change the look
 * through SetState, or yield on the coroutines UnlockGate and AnimShowFlag. Open is written by
 * three collected requests, a Complete state, CorrectLast and the end of the gate animation; the
 * gate collider and the Close/Open children read it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WayPointAttribs : MonoBehaviour {

	public enum PointState {
		Active,
		Inactive,
		Complete,
	}

	[SerializeField] public PointState State = PointState.Active;
	
	LevelController.ModeType Mode;
	[SerializeField] tk2dSprite PointInactive; 
	[SerializeField] GameObject PointActive; 	
	[SerializeField] GameObject Shine; 	
	[SerializeField] GameObject Vrchnak; 
	[SerializeField] GameObject Krabica; 
	[SerializeField] ParticleSystem ParticlesCup;
	[SerializeField] EasyFontTextMesh LabelLevelActive;
	[SerializeField] GameObject Lock;	
	[SerializeField] tk2dSprite SpriteCup;
	[SerializeField] public int Level;
	
	[SerializeField] Material[] materials;
	[SerializeField] Material[] materialsBonus;
	[SerializeField] tk2dSprite[] keyIcons;
	[SerializeField] tk2dSpriteAnimator[] GateAnimations;
	[SerializeField] SkeletonAnimation FlagSprite;
	[SerializeField] ParticleSystem FlagParticles;
	[SerializeField] ParticleSystem ParticlesGateOpen;
	
	public GameObject GatePlayerPosition;
	
	public GameObject PlayerPosition;
	
	public string[] Players;

	[SerializeField] GameObject ParticlesBladeShine;
	
	[SerializeField] bool Locked = false;	
	[SerializeField] bool Open = false;
	/// <summary>
	/// True when any sword feature's UnlockLevel equals Level; it switches the inactive sprite and
	/// the blade shine.
	/// </summary>
	bool Bonus = false;
	[SerializeField] bool LastLevel = false;
	
	/// <summary>
	/// Polled by UnlockGate and cleared by OpenGateLevel after the gate animation completes.
	/// </summary>
	bool gateAnimInProgress = false;
	
	/// <summary>
	/// The request scan runs before UpdateWaypoint so Open is already set when the gate visuals are
	/// chosen.
	/// </summary>
	void Awake() {
		
		InitializeRequestToScript();
		UpdateBonusLevels();
		
		UpdateWaypoint();
	}
	
	void Update() {
		
	}
	
	void UpdateBonusLevels() {
		foreach( SwordFeature feature in SwordController.GetFeatureList() ) {
			if( Level == feature.UnlockLevel ) {
				Bonus = true;
			}
		}
	}
	
	public void UpdateWaypoint() {
		
		// Complete also forces Open to true, while Active and Inactive leave it alone. The cup
		// shows only on Complete levels where the player holds the top result.
		if( State == PointState.Active ) {
			PointInactive.gameObject.SetActive( false );
			PointActive.SetActive( true );
			Shine.SetActive( true );
			Vrchnak.transform.localRotation = Quaternion.Euler(0,0,0);	
			
			SpriteCup.gameObject.SetActive(false);	
			LabelLevelActive.gameObject.SetActive(true);
		} else if( State == PointState.Inactive ) {
			PointInactive.gameObject.SetActive( true );
			PointActive.SetActive( false );
			Shine.SetActive( false );
			LabelLevelActive.gameObject.SetActive(false);
		} else if( State == PointState.Complete ) {
			Open = true;
			PointInactive.gameObject.SetActive( false );
			PointActive.SetActive( true );
			Shine.SetActive( false );
			Vrchnak.transform.localRotation = Quaternion.Euler(-120,0,0);
			LabelLevelActive.gameObject.SetActive(true);
			if(PlayerData.IsTopPlayer(Level))
				SpriteCup.gameObject.SetActive(true);
		}
		
		if( Locked ) {
			Lock.SetActive( true );
			// The gate takes taps only on the player's current level while still closed.
			if( Level == PlayerData.currentLevel && !Open ) {
				Lock.transform.FindChild("Gate").collider.enabled = true;
			} else {
				Lock.transform.FindChild("Gate").collider.enabled = false;
			}
			
			if( Open ) {
				Lock.transform.FindChild("Close").gameObject.SetActive(false);
				Lock.transform.FindChild("Open").gameObject.SetActive(true);
			} else {
				Lock.transform.FindChild("Close").gameObject.SetActive(true);
				Lock.transform.FindChild("Open").gameObject.SetActive(false);
			}
			SetMiniPhoto(Players);
		} else {
			Lock.SetActive( false );
		}
		
		// Inactive points skip the level lookup, so their label text and object name are not set
		// here.
		if( State != PointState.Inactive ) {
			// current level mode
			LevelController level = ScriptLevelUpdater.GetLevel(Level);
			// materials needs at least nine entries. Target and Count share index 5.
			Mode = level.LevelMode;
			if( Mode == LevelController.ModeType.Energy ) {
				Vrchnak.renderer.material = materials[1];
				Krabica.renderer.material = materials[1];
			} else if( Mode == LevelController.ModeType.Ingredients ) {
				Vrchnak.renderer.material = materials[4];
				Krabica.renderer.material = materials[4];
			} else if( Mode == LevelController.ModeType.Lives ) {
				Vrchnak.renderer.material = materials[2];
				Krabica.renderer.material = materials[2];
			} else if( Mode == LevelController.ModeType.Order ) {
				Vrchnak.renderer.material = materials[3];
				Krabica.renderer.material = materials[3];
			} else if( Mode == LevelController.ModeType.Time ) {
				Vrchnak.renderer.material = materials[0];
				Krabica.renderer.material = materials[0];
			} else if( Mode == LevelController.ModeType.Target || Mode == LevelController.ModeType.Count ) {
				Vrchnak.renderer.material = materials[5];
				Krabica.renderer.material = materials[5];
			} else if( Mode == LevelController.ModeType.LivesByCount ) {
				Vrchnak.renderer.material = materials[8];
				Krabica.renderer.material = materials[8];
			} else if( Mode == LevelController.ModeType.OrderByCount ) {
				Vrchnak.renderer.material = materials[7];
				Krabica.renderer.material = materials[7];
			}	
			LabelLevelActive.Text = Level.ToString();	
			transform.name = "WayPoint" + Level.ToString();	
		}

		if (Bonus)
		{
			PointInactive.SetSprite("no level_bladepoint");
			ParticlesBladeShine.SetActive(true);
		}
		else
		{
			PointInactive.SetSprite ("no level");
			ParticlesBladeShine.SetActive (false);
		}
	}
	
	public void SetState( PointState state ) {
		State = state;
		UpdateWaypoint();
	}
	
	/// <summary>
	/// Gives the Complete look without changing State or Open, without the cup, and without
	/// touching materials or the lock.
	/// </summary>
	public void SetStateFakeComplete() {
		PointInactive.gameObject.SetActive( false );
		PointActive.SetActive( true );
		Shine.SetActive( false );
		Vrchnak.transform.localRotation = Quaternion.Euler(-120,0,0);
		
		LabelLevelActive.gameObject.SetActive(true);
		LabelLevelActive.Text = Level.ToString();
	}
	
	/// <summary>
	/// UpdateWaypoint uses 0 for Active and -120 for Complete.
	/// </summary>
	public void InitAnim( float angle ) {
		Vrchnak.transform.localRotation = Quaternion.Euler(angle,0,0);	
	}
	
	public void InitCupAnim() {
		SpriteCup.transform.localScale = Vector3.zero;
	}
	
	public GameObject GetVrchnak() {
		return Vrchnak;			
	}
	
	public tk2dSprite GetCup(){
		return SpriteCup;
	}
	
	public ParticleSystem GetCupParticles(){
		return ParticlesCup;
	}
	
	public bool IsLocked() {
		return Locked;
	}
	
	public bool IsOpen() {
		return Open;
	}
	
	public bool IsLast () {
		return LastLevel;
	}

	/// <summary>
	/// Starts at 1999 and subtracts 666 per collected player: 0 players gives 1999, 1 gives 1333, 2
	/// gives 667 and 3 gives 1. On level 19, the first call with gold below that price stores gold
	/// plus 10 as the price, and later calls return the stored value. While gold covers the price,
	/// nothing is stored.
	/// </summary>
	public int getUnlockPrice()
	{

		int price = 666;
		int price_default = 1999;
		int count = Players.Length;

		for (int i=count; i>0; i--) {
			price_default-=price;
		}

		if (Level == 19) {
			if(PlayerPrefs.GetInt("key_ufgprice",-1) == -1)
			{
				if(PlayerData.GetGold() < price_default)
				{
					price_default = PlayerData.GetGold() + 10;
					PlayerPrefs.SetInt("key_ufgprice",price_default);
				}
			} else{
				price_default = UnityEngine.PlayerPrefs.GetInt("key_ufgprice",-1);
			}
		}

		return price_default;
	}

	/// <summary>
	/// Walks PlayerRequests from the end, so matches come out in reverse order. It keeps type 5
	/// requests addressed to the local player whose Reserved text equals this level number.
	/// </summary>
	private ArrayList GetUnlocks() {
		ArrayList result = new ArrayList();
		ArrayList requestsList = PlayerData.PlayerRequests;
		for ( int x  = requestsList.Count - 1; x >= 0;  x-- ) {
			RequestData request = (RequestData)requestsList[x];
			
			if(request.FriendUID != PlayerData.uid) continue;
			if( request.Type == 5 && request.Reserved == Level.ToString() ) {
				result.Add(request);
			}
			
		}
		return result;
	}
	
	/// <summary>
	/// Players[0] ends up as the last matching request. Photos are drawn here only when logged in
	/// to Facebook, and three or more requests open the gate.
	/// </summary>
	private void InitializeRequestToScript() {
		ArrayList request = GetUnlocks();
		Players = new string[request.Count];
		for( int i = request.Count - 1; i >= 0; i-- ) {
			RequestData data = (RequestData)request[i];
			Players[i] = data.PlayerUID;
		}
		
		if( FB.IsLoggedIn ) {
			SetMiniPhoto(Players);
		}
		
		if(request.Count >= 3) {
			Open = true;
		}
	}
	
	/// <summary>
	/// Below three entries, it copies the IDs into an array one slot longer, whose last entry stays
	/// null.
	/// </summary>
	public void InitPlayersUnlock() {
		if(Players.Length < 3) {
			string[] New = Players;
			Players = new string[New.Length + 1];
			for (int i = 0; i < New.Length; i++)
			{
			    Players[i] = New[i];
			}										
		}
	}
	
	/// <summary>
	/// The parameter hides the field of the same name; the Gate child needs three children and
	/// keyIcons three entries. Null shows all slots as unlit keys. Otherwise the first min(length,
	/// 3) slots show a lit key for the listed fixed IDs or else a photo, and the rest show unlit
	/// keys. For example, two players fill slots 0 and 1 and leave slot 2 unlit.
	/// </summary>
	public void SetMiniPhoto( string[] Players ) {
		if(Players == null) {
			for( int i = 0; i < 3; i++ ) {
				tk2dSprite sprite = Lock.transform.FindChild("Gate").GetChild(i).GetComponent<tk2dSprite>();
				sprite.gameObject.SetActive(false);
				keyIcons[i].gameObject.SetActive(true);
				keyIcons[i].SetSprite("gate_key_off");				
			}	
		} else {
			int count = 0;
			if( Players.Length > 3 ) {
				count = 3;
			} else {
				count = Players.Length;
			}
			for( int i = 0; i < count; i++ ) { 
				if(Players[i] == "997" || Players[i] == "998" || Players[i] == "999" || Players[i] == "1" || Players[i] == "2" || Players[i] == "3") {
					tk2dSprite sprite = Lock.transform.FindChild("Gate").GetChild(i).GetComponent<tk2dSprite>();
					sprite.gameObject.SetActive(false);		
					keyIcons[i].gameObject.SetActive(true);				
					keyIcons[i].SetSprite("gate_key_on");					
				}else{
					tk2dSprite sprite = Lock.transform.FindChild("Gate").GetChild(i).GetComponent<tk2dSprite>();
					sprite.gameObject.SetActive(true);	
					keyIcons[i].gameObject.SetActive(false);					
					PlayerData.CreatePlayerSprite( sprite, Players[i] );
				}
			}	
			
			for( int i = count; i < 3; i++ ) {
				tk2dSprite sprite = Lock.transform.FindChild("Gate").GetChild(i).GetComponent<tk2dSprite>();
				sprite.gameObject.SetActive(false);	
				keyIcons[i].gameObject.SetActive(true);			
				keyIcons[i].SetSprite("gate_key_off");	
			}	
		}		
	}
	
	/// <summary>
	/// The collider goes off first so the gate cannot be tapped again. Then it waits for the lock
	/// animation, shows Open and plays both gate animations. Completion of the second triggers
	/// OpenGateLevel, and this loop yields until that clears gateAnimInProgress, so a yielding
	/// caller resumes with Open already true.
	/// </summary>
	public IEnumerator UnlockGate() {
		
		Lock.transform.FindChild("Gate").collider.enabled = false;
		
		GameObject close = Lock.transform.FindChild("Close").gameObject;
		tk2dSprite lockSprite = close.transform.FindChild("Lock").GetComponent<tk2dSprite>();
		yield return StartCoroutine(AnimateLockOnGate(lockSprite, close));
		
		Lock.transform.FindChild("Open").gameObject.SetActive(true);
		SetMiniPhoto(Players);
		
		gateAnimInProgress = true;
		GateAnimations[0].Play();
		GateAnimations[1].Play();
		GateAnimations[1].AnimationCompleted = this.HandleCompleteDelegate;
		while(gateAnimInProgress) {			
			yield return null;			
		}		
	}
	
	/// <summary>
	/// The pulse lasts about 0.67 s at 1.5 per second; the particles then start, the lock fades
	/// over about one second, and the whole Close object is hidden.
	/// </summary>
	IEnumerator AnimateLockOnGate(tk2dSprite lockSprite, GameObject parent) {
		float t = 0f;
		while(t < 1f) {
			lockSprite.transform.localScale = myTween.easePulse(Vector3.one, 0.25f, t);
			yield return null;
			t += 1.5f*Time.deltaTime;
		}
		ParticlesGateOpen.Play();
		t = 0f;
		while(t < 1f) {
			lockSprite.color = new Color(lockSprite.color.r, lockSprite.color.g, lockSprite.color.b, 1f-t);
			yield return null;
			t += Time.deltaTime;
		}
		parent.SetActive(false);
	}
	
	void HandleCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		StartCoroutine(OpenGateLevel());
	}
	
	/// <summary>
	/// Open is set and UnlockGate released 0.5 s after the gate animation ends.
	/// </summary>
	IEnumerator OpenGateLevel() {
		yield return new WaitForSeconds(0.5f);
		Open = true;
		gateAnimInProgress = false;
	}
	
	/// <summary>
	/// Takes effect on the next UpdateWaypoint call.
	/// </summary>
	public void CorrectLast() {
		Locked = true;
		Open = false;
	}
	
	/// <summary>
	/// First the flag fades in over about one second, 100 units above rest at triple scale. It then
	/// drops and shrinks, with speed starting at 0.5 and rising by 8 per second so the fall
	/// accelerates. A pulse of about a third of a second follows, then the particles start and
	/// "animation" loops on track 0.
	/// </summary>
	public IEnumerator AnimShowFlag() {
		
		FlagSprite.gameObject.SetActive(true);
		Vector3 endPos = FlagSprite.transform.localPosition;
		Vector3 startPos = new Vector3(endPos.x, endPos.y + 100, endPos.z);
		FlagSprite.transform.localPosition = startPos;
		FlagSprite.transform.localScale = Vector3.one*3f;
		FlagSprite.skeleton.SetColor(new Color(FlagSprite.skeleton.R, FlagSprite.skeleton.G, FlagSprite.skeleton.B, 0));
		float speed = 0.5f;
		float t = 0f;
		while(t < 1) {
			FlagSprite.skeleton.SetColor(new Color(FlagSprite.skeleton.R, FlagSprite.skeleton.G, FlagSprite.skeleton.B, t));
			yield return null;
			t += Time.deltaTime;
		}
		
		FlagSprite.skeleton.SetColor(new Color(FlagSprite.skeleton.R, FlagSprite.skeleton.G, FlagSprite.skeleton.B, 1));
		
		t = 0f;
		while(t < 1) {
			speed += Time.deltaTime*8f;
			FlagSprite.transform.localPosition = Vector3.Lerp(startPos, endPos, t);
			FlagSprite.transform.localScale = Vector3.Lerp(Vector3.one*3f, Vector3.one, t);
			yield return null;
			t += Time.deltaTime*speed;
		}
		FlagSprite.transform.localPosition = endPos; 
		FlagSprite.transform.localScale = Vector3.one;
		
		t = 0f;
		while(t < 1) {
			FlagSprite.transform.localScale = myTween.easePulse(Vector3.one, 0.2f, t);
			yield return null;
			t += Time.deltaTime*3;
		}
		
		FlagSprite.transform.localPosition = endPos; 
		FlagSprite.transform.localScale = Vector3.one;
		
		// animate particles
		FlagParticles.gameObject.SetActive(true);
		FlagParticles.Play();
		FlagSprite.state.SetAnimation(0, "animation", true);
	}
	
	/// <summary>
	/// Shows the looping flag without the entrance animation.
	/// </summary>
	public void EnableFlag() {
		FlagSprite.gameObject.SetActive(true);
		FlagSprite.state.SetAnimation(0, "animation", true);
	}
}

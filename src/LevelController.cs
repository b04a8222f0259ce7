/*
 * Runs one level of a throwing game: Awake reads the level number from the object name and sets
 * global gravity for the environment. It loads item and bonus prefabs from Resources, finds the
 * scene's bonus effects and status bars, and builds the level's features; Init then starts paused
 * formation and bonus coroutines. Every spawned model goes into the static ActiveItems list.
 * FixedUpdate walks that list for bomb repel and for leaving GameArea, and Update walks it for
 * bonus scaling. The paused flags gate spawning until OnDispersionFinished or Resume clears them.
 * Status-bar events call Finish, and PlayOn or Refill clear isLevelFinished again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LevelController : MonoBehaviour 
{

/// <summary>
/// Shared list of every model this controller spawns. It is static, so its contents outlive this
/// instance until ClearItems empties it. Entries whose objects were destroyed compare equal to
/// null: Update removes them and FixedUpdate skips them.
/// </summary>
public static List<ScriptModel> ActiveItems = new List<ScriptModel>();

/// <summary>
/// Set in Awake, so it points to whichever LevelController woke last.
/// </summary>
public static LevelController SINGLETON;

//inspector params
[SerializeField]
EnviromentType enviroment;	
public EnviromentType Enviroment 
{
	get { return enviroment; }
}
[SerializeField]
private float levelTime;
public float LevelTime
{
    get { return levelTime; }
}
[SerializeField]
private int itemsCount;
public float ItemsCount
{
	get { return itemsCount; }
}
[SerializeField]
private int scoreTarget;
public int ScoreTarget 
{
	get { return scoreTarget; }
}
[SerializeField]
private int scoreTarget1;
public int ScoreTarget1
{
	get { return scoreTarget1; }
}
[SerializeField]
private int scoreTarget2;
public int ScoreTarget2
{
	get { return scoreTarget2; }
}
[SerializeField]
private int scoreTarget3;
public int ScoreTarget3
{
	get { return scoreTarget3; }
}
/// <summary>
/// Smallest of the three targets. For 300, 100 and 200: 300&lt;100 is false, then 100&lt;200 gives
/// 100.
/// </summary>
public int GetScoreTarget1()
{
	return (scoreTarget1 < ScoreTarget2) 
		? ((scoreTarget1 < ScoreTarget3) ? scoreTarget1 : ScoreTarget3)
			: ((ScoreTarget2 < ScoreTarget3) ? ScoreTarget2 : ScoreTarget3);
}
/// <summary>
/// Middle of the three targets. For 300, 100 and 200: 300&gt;100 and 300&gt;200, then 100&gt;200 is
/// false, giving 200.
/// </summary>
public int GetScoreTarget2()
{
	return (scoreTarget1 > ScoreTarget2)
			? ((scoreTarget1 > ScoreTarget3) 
				? ((ScoreTarget2 > ScoreTarget3) ? ScoreTarget2 : ScoreTarget3)
					: scoreTarget1)
			: ((ScoreTarget2 > ScoreTarget3)
				? ((scoreTarget1 > ScoreTarget3) ? scoreTarget1 : ScoreTarget3)
					: ScoreTarget2);
}
/// <summary>
/// Largest of the three targets, so GetScoreTarget1 &lt;= GetScoreTarget2 &lt;= GetScoreTarget3
/// holds whatever order they were set in.
/// </summary>
public int GetScoreTarget3()
{
	return (scoreTarget1 > ScoreTarget2) 
			? ((scoreTarget1 > ScoreTarget3) ? scoreTarget1 : ScoreTarget3)
				: ((ScoreTarget2 > ScoreTarget3) ? ScoreTarget2 : ScoreTarget3);
}
[SerializeField]
private ModeType levelMode;
public ModeType LevelMode
{
	get { return levelMode; }
}
[SerializeField]
private ScriptOrder.Type[] levelOrders;
public ScriptOrder.Type[] LevelOrder
{
	get { return levelOrders; }
}
public int OrdersCount
{
	get { return levelOrders.Length; }
}
[SerializeField]
private int beltQuota;
public int BeltQuota
{
	get { return beltQuota; }
}
[SerializeField]
private float beltInterval;
[SerializeField]
private int ingredientsCount;
/// <summary>
/// Percent chance, compared against Random.Range(0, 100), that ThrowItem freezes a thrown item. 0
/// never freezes and 100 or more always does, except while the Freedom bonus is active.
/// </summary>
[SerializeField]
private int freezeItems;
/// <summary>
/// When true, FixedUpdate skips the whole repel pass.
/// </summary>
[SerializeField]
private bool bombRepelDisable;
/// <summary>
/// Bit mask where bit i selects itemsFullPrefab[i] and item type 1 &lt;&lt; i. PushItem and
/// AnimSpringWave draw from it, and ThrowItem falls back to it when its own mask ends up empty.
/// </summary>
[SerializeField]
private int defaultItemTypeMask;
/// <summary>
/// InitCollections reorders this array in place on every formation pass.
/// </summary>
[SerializeField]
private Wave[] waves;
[SerializeField]
private Feature[] features;
[SerializeField]
private string comment;

/// <summary>
/// While true, FormationController waits before starting the next wave and marks the running
/// formation as broken.
/// </summary>
public bool isPausedFormations { get; set; }

/// <summary>
/// While true, the bonus and feature countdown coroutines stop counting down but keep yielding.
/// </summary>
public bool isPausedBonuses { get; set; }

/// <summary>
/// Bombs already in flight follow a change at once through the setter. Bombs thrown later take the
/// value in ThrowItem.
/// </summary>
public int BombDeflectCount
{
	get { return bombDeflectCount; }
	set 
	{ 
		bombDeflectCount = value; 
		foreach (ScriptModel m in ActiveItems)
		{
			if (m.isBomb)
			{
				m.isDeflectable = bombDeflectCount > 0;
			}
		}
	}
}

private int bombDeflectCount;

//status bars
public ScriptScorebar ScoreBar { get; private set; }
public ScriptCountbar Countbar { get; private set; }
public ScriptLifebar Lifebar { get; private set; }
public OrdersController OrderBar { get; private set; }

/// <summary>
/// Guards the bonus starters, Resume and OnDispersionFinished, so nothing restarts spawning after
/// Finish.
/// </summary>
public bool isLevelFinished { get; private set; }
public GameOverType gameOverType { get; private set; }

//game area
public static Bounds GameArea { get; private set; }

/// <summary>
/// Counts calls to PlayOn and Refill.
/// </summary>
public int continue_used { get; private set; }

//bonuses
private ScriptModel[] BonusPrefabs;

//Features
private ScriptModel PumpkinBonus;
private ScriptModel DragonEggBonus;
private ScriptModel MoneyBagBonus;

//bonus effects
public ScriptBonusFreeze bonusFreezeEffect { get; private set; }
public ScriptBonusFreedom bonusFreedomEffect { get; private set; }
public ScriptBonusFrenzy bonusFrenzyEffect { get; private set; }
public ScriptBonusDouble bonusDoubleEffect { get; private set; }

public ScriptBackground Background { get; private set; }

//items
public static ScriptModel[] itemsFullPrefab;
public int LevelNumber { get; private set; }

public delegate void OnLevelElapsedEventHandler(object sender);
public event OnLevelElapsedEventHandler OnLevelElapsed;

public delegate void OnGameOverEventHandler(LevelController sender);
public event OnGameOverEventHandler OnGameOver;

/// <summary>
/// Maps the score onto 1 to 4 against the sorted targets. With targets 100, 200 and 300, a score of
/// 250 misses 300 and reaches 200, giving 2; any score below 100 gives 4.
/// </summary>
public int GetVirtualLeaderboardPosition()
{
    if(ScoreBar.Score >= GetScoreTarget3())
    {
        return 1;
    } else if (ScoreBar.Score >= GetScoreTarget2())
    {
        return 2;
    } else if (ScoreBar.Score >= GetScoreTarget1())
    {
        return 3;
    }
    return 4;
}

//count items
public int OliveCount { get; private set; }

/// <summary>
/// Supplies the native resolution for GameArea and for bonus spawn heights.
/// </summary>
tk2dCamera tk2dCameraRef;
/// <summary>
/// Static copy of levelMode, written in Awake.
/// </summary>
public static ModeType modeType;

public void StartBonusDouble()
{
    if (!isLevelFinished)
    {
        bonusDoubleEffect.gameObject.SetActive(true);
    }
}
public void StartBonusFreeze()
{
	if (!isLevelFinished)
    {
        bonusFreezeEffect.gameObject.SetActive(true);
    }
}
/// <summary>
/// Pauses every feature and the snow. OnFreedomBonusFinish resumes them. While this effect is
/// active, ThrowItem also strips two type bits from its mask and never freezes items.
/// </summary>
public void StartBonusFreedom()
{
	if (!isLevelFinished)
    {
        foreach (Feature f in features)
        {
            f.scriptFeature.Pause();
        }
        bonusFreedomEffect.Activate();

        Background.PauseSnow();
    }
}
/// <summary>
/// Adds the score the double effect gathered to the score bar once that effect finishes.
/// </summary>
private void OnDoubleBonusFinish(object sender)
{
	ScoreBar.Score += bonusDoubleEffect.Score;
}
private void OnFreezeBonusFinish(object sender)
{
}
private void OnFreedomBonusFinish(object sender)
{
	foreach (Feature a in features)
    {
        a.scriptFeature.Resume();
    }

    Background.ResumeSnow();
}
/// <summary>
/// The current Countbar.LevelCount becomes the number of items the frenzy pushes.
/// </summary>
public void StartBonusFrenzy()
{
	if (!isLevelFinished)
    {
        foreach (Feature a in features)
        {
            a.scriptFeature.Pause();
        }

        Background.PauseSnow();
        StartCoroutine(StartBonusFrenzyCoroutine(Countbar.LevelCount));
    }
}
/// <summary>
/// Throws count items in singles and in bursts of six, then keeps the effect visible until
/// ActiveItems is fully empty, including items that did not come from the frenzy.
/// </summary>
private IEnumerator StartBonusFrenzyCoroutine(int count)
{
    bonusFrenzyEffect.gameObject.SetActive(true);
    yield return new WaitForSeconds(0.2f);

    // Each single throw raises burstBalancer, and a burst fires with chance burstBalancer*10
    // percent. After ten singles in a row the chance reaches 100 and a burst is certain.
    int burstBalancer = 0;
    int sideBalancer = 0;

    for (int i = 0; i < count; i++)
    {
        // A burst needs more than 5 items left. It pushes 3 pairs, and i += 5 plus the loop's i++
        // accounts for all 6.
        if (count - i > 5 && UnityEngine.Random.Range(0, 100) < burstBalancer * 10)
        {
            burstBalancer = 0;
            PushItem(false);
            PushItem(true);
            yield return new WaitForSeconds(0.1f);
            PushItem(false);
            PushItem(true);
            yield return new WaitForSeconds(0.1f);
            PushItem(false);
            PushItem(true);
            yield return new WaitForSeconds(0.8f);
            i += 5;
        }
        else
        {
            burstBalancer++;
            // The chance of PushItem(false) is (60 + 20*sideBalancer)/120. At 0 it is 50%, and
            // after one false push (sideBalancer -1) it is 40/120. At -3 the chance is 0, and at 3
            // it is 120/120, which is always, so sideBalancer stays within -3..3.
            if (UnityEngine.Random.Range(0, 120) < 60 + sideBalancer * 20)
            {
                PushItem(false);
                sideBalancer--;
            }
            else
            {
                PushItem(true);
                sideBalancer++;
            }
            yield return new WaitForSeconds(0.3f);
        }
    }
    // Waits on the whole shared list, not only the frenzy's items.
    while (ActiveItems.Count > 0)
    {
        yield return 0;
    }
    bonusFrenzyEffect.gameObject.SetActive(false);
}
/// <summary>
/// Spawns one default-mask item off one side with an upward impulse. It also lowers
/// Countbar.LevelCount and raises TotalItems on every call.
/// </summary>
void PushItem(bool rightSide = false)
{
	Vector3 startPosition;
	Vector3 force;
	if (rightSide)
	{
		// rightSide true starts at x = -720 and pushes toward +x; false starts at +720 and pushes
		// toward -x.
		startPosition = new Vector3(-720, UnityEngine.Random.Range(-300f, 0f), 0);
		// Lower starts get more lift: y = -300 gives 600 + Range(200, 500), while y = 0 gives 600
		// + Range(0, 200).
		force = new Vector3(700, 600 + UnityEngine.Random.Range(-2 * startPosition.y / 3, 200 - startPosition.y), 0);
	}
	else
	{
		startPosition = new Vector3(720, UnityEngine.Random.Range(-300f, 0f), 0);
		force = new Vector3(-700, 600 + UnityEngine.Random.Range(-2 * startPosition.y / 3, 200 - startPosition.y), 0);
	}
	// Chooses uniformly among the set bits of the mask. Common.getIndexFromMask maps the k-th set
	// bit to its bit index.
	int checked_count = Common.getCheckedCount(defaultItemTypeMask & FormationItem.ItemTypeEverything);
	int item_type_index = Common.getIndexFromMask(defaultItemTypeMask, UnityEngine.Random.Range(0, checked_count));
	FormationItem.ItemType item_type = (FormationItem.ItemType)(1 << item_type_index);
	if (item_type == FormationItem.ItemType.Oliva) OliveCount++;
	ScriptModel model = (ScriptModel)Instantiate(itemsFullPrefab[item_type_index], startPosition, Quaternion.identity);
	ActiveItems.Add(model);
	model.rigidbody.AddTorque(0, UnityEngine.Random.Range(-350000, 350000), UnityEngine.Random.Range(-350000, 350000), ForceMode.Force);
	model.rigidbody.AddForce(force, ForceMode.Impulse);
	Countbar.LevelCount--;
	TotalItems++;
}

public int TotalItems { get; private set; }
public int BombCount { get; private set; }

/// <summary>
/// Spawns one formation item. The mask is filtered first, and then one type is drawn from it.
/// Depth, flip for inverted gravity, counters, freeze and deflect are applied to the new model
/// before it joins ActiveItems.
/// </summary>
public void ThrowItem(int item_type_mask, Vector3 position, Vector3 force, bool rebounded = false)
{
	// From here the mask is narrowed step by step. Clearing bits can leave it empty, and the empty
	// check below then replaces it with the default mask.
	item_type_mask &= FormationItem.ItemTypeEverything;

	// While Freedom is active, bits 0 and 19 are removed before the empty check.
	if(bonusFreedomEffect.gameObject.activeSelf)
	{
		item_type_mask &= ~1;
		item_type_mask &= ~(1 << 19);
	}
    if (item_type_mask == 0)
    {
        item_type_mask = defaultItemTypeMask & FormationItem.ItemTypeEverything;
    }
	// In OrderByCount, a mask that overlaps the default mask is replaced by the order bar's mask
	// when that mask is non-zero. A mask outside the default lowers TotalItems first.
	if (LevelMode == ModeType.OrderByCount)
	{
		if ((defaultItemTypeMask & item_type_mask) != 0) {
			int order_mask = OrderBar.GetItemsMask();
			if (order_mask != 0) item_type_mask = order_mask;
		} else {
			TotalItems--;
		}
	}

	int checked_count = Common.getCheckedCount(item_type_mask);
	int item_type_index = Common.getIndexFromMask(item_type_mask, UnityEngine.Random.Range(0, checked_count));
	FormationItem.ItemType item_type = (FormationItem.ItemType)(1 << item_type_index);
    // Depth is picked before spawning so that isFreeIndent compares against items already in
    // flight.
    position.z = GetFreeIndent(item_type, FormationItem.BonusType.None);
	

	// Matches the inverted gravity Awake sets for these two environments, so a thrown item mirrors
	// its path vertically.
	bool isGravityInverted = enviroment == EnviromentType.Australia || enviroment == EnviromentType.Brazilia;

	if (isGravityInverted)
	{
		position.y = -position.y;
		force.y = -force.y;
	}

	ScriptModel model = (ScriptModel)Instantiate(itemsFullPrefab[item_type_index], position, Quaternion.identity);
	model.rigidbody.AddForce(force, ForceMode.Impulse);
	
	// Only items that are not fruit, not bombs and not balloons count toward TotalItems.
	if (
		!model.isFruit
		&& !model.isBomb
		&& model.ItemType != FormationItem.ItemType.Balloon
	)
	{
		TotalItems++;
	}
	if (model.ItemType == FormationItem.ItemType.Oliva) OliveCount++;
	if (model.isBomb) BombCount++;

	if (!bonusFreedomEffect.gameObject.activeSelf && UnityEngine.Random.Range(0, 100) < freezeItems)
	{
		model.Freeze();
	}
	model.isDeflectable = BombDeflectCount > 0;

	ActiveItems.Add(model);
	
	// Only the count-based modes use up the Countbar.
	if (LevelMode == ModeType.Count || LevelMode == ModeType.OrderByCount || LevelMode == ModeType.LivesByCount)
	{
		Countbar.LevelCount--;
	}
}

/// <summary>
/// Chooses a z depth on a 250-unit grid between 0 and 5000 that no active item is within 150 of.
/// Bombs search upward from 0 and stop before 5000. Bonuses and the three named fruits search
/// upward from 1250. Everything else searches downward from 5000 to 250. If no slot is free, it
/// returns 0.
/// </summary>
private float GetFreeIndent(FormationItem.ItemType itemType, FormationItem.BonusType bonusType)
{
    float end = 5000f;
	float begin = 0;
	float step = -250f;

	if (itemType == FormationItem.ItemType.Bomba)
	{
		while (end > begin)
		{
			if (isFreeIndent(begin))
			{
				return begin;
			}
			begin -= step;
		}
	}
    else if (bonusType != FormationItem.BonusType.None
        || itemType == FormationItem.ItemType.Jahoda
        || itemType == FormationItem.ItemType.Hruska
        || itemType == FormationItem.ItemType.Pomaranc)
    {
        // step is negative, so begin -= 5*step moves the start to 1250, and each begin -= step
        // adds 250.
        begin -= 5 * step;
		while (end > begin)
		{
			if (isFreeIndent(begin))
			{
				return begin;
			}
			begin -= step;
		}
    }
    else
    {
	    while (end > begin)
	    {
		    if (isFreeIndent(end))
		    {
			    return end;
		    }
		    end += step;
	    }
    }
	return 0;
}

/// <summary>
/// A depth is free only when every active item's local z differs from it by at least 150. With an
/// empty list, every depth is free.
/// </summary>
private bool isFreeIndent(float indent)
{
	foreach (ScriptModel m in ActiveItems)
	{
		if(Mathf.Abs(indent - m.gameObject.transform.localPosition.z) < 150f)
		{
			return false;
		}
	}
	return true;
}

/// <summary>
/// Destroys the objects but leaves their entries in the list; Update later drops those entries as
/// null. ClearItems also clears the list.
/// </summary>
public void RemoveAllModels()
{
	foreach (ScriptModel m in ActiveItems)
	{
		Destroy(m.gameObject);
	}
}

void Awake()
{
    // Drops the first 6 and last 7 characters of the object name and parses the rest. A
    // 14-character name leaves Substring(6, 1), a single character. Names shorter than 13
    // characters, or a middle that is not a number, make this line throw.
    LevelNumber = int.Parse(name.Substring(6, name.Length - 13));

	modeType = levelMode;
	continue_used = 0;
	OliveCount = 0;
	TotalItems = 0;
	BombCount = 0;

	SINGLETON = this;

	//physic
	if (enviroment == EnviromentType.Brazilia 
		|| enviroment == EnviromentType.Australia)
	{
		// Physics.gravity is global, so this setting stays for all physics until something sets it
		// again.
		Physics.gravity = -DefsAnimation.DefaultGravity;
	} 
	else if (enviroment == EnviromentType.Vesmir)
	{
		Physics.gravity = Vector3.zero;
	}
	else
	{
		Physics.gravity = DefsAnimation.DefaultGravity;
	}
	

	//Items
	itemsFullPrefab = Resources.LoadAll<ScriptModel>("ItemsFull/");
	// Sorting by ItemType is what makes index lookups by bit position work in every spawner.
	Array.Sort<ScriptModel>(
		itemsFullPrefab, 
		(ScriptModel item1, ScriptModel item2) => 
		{ return item1.ItemType.CompareTo(item2.ItemType); });

	// Double, Freeze and Freedom join the random bonus pool only if the sword has the feature for
	// this level. Pumpkin, DragonEgg and MoneyBag instead each start their own spawning coroutine.
	ScriptModel[] items = Resources.LoadAll<ScriptModel>("Bonuses/");
    List<ScriptModel> bonusesChecked = new List<ScriptModel>();

    foreach (ScriptModel item in items)
    {
        switch (item.BonusType)
        {
            case FormationItem.BonusType.Double:
                if (SwordController.GetSword().HasFeature(SwordController.Type.Double, this.LevelNumber))
                {
                    bonusesChecked.Add(item);
                }
                break;
            case FormationItem.BonusType.Freeze:
                if (SwordController.GetSword().HasFeature(SwordController.Type.Freeze, this.LevelNumber))
                {
                    bonusesChecked.Add(item);
                }
                break;
            case FormationItem.BonusType.Freedom:
                if (SwordController.GetSword().HasFeature(SwordController.Type.Freedom, this.LevelNumber))
                {
                    bonusesChecked.Add(item);
                }
                break;
            case FormationItem.BonusType.Pumpkin:
                if (SwordController.GetSword().HasFeature(SwordController.Type.Pumpkin, this.LevelNumber))
                {
                    PumpkinBonus = item;
                    StartCoroutine(PumpkinController());
                }
                break;
            case FormationItem.BonusType.DragonEgg:
                if (SwordController.GetSword().HasFeature(SwordController.Type.Vajce, this.LevelNumber))
                {
                    DragonEggBonus = item;
                    StartCoroutine(DragonEggController());
                }
                break;
            case FormationItem.BonusType.MoneyBag:
                if (SwordController.GetSword().HasFeature(SwordController.Type.Money, this.LevelNumber))
                {
                    MoneyBagBonus = item;
                    StartCoroutine(MoneyBagController());
                }
                break;
        }
    }
	// BonusPrefabs holds only the unlocked Double, Freeze and Freedom prefabs, sorted by
	// BonusType. An empty pool means Init never starts BonusController.
	BonusPrefabs = bonusesChecked.ToArray();
	Array.Sort<ScriptModel>(BonusPrefabs, 
		(ScriptModel item1, ScriptModel item2) => 
		{ return item1.BonusType.CompareTo(item2.BonusType); });

	//bonus effects
	bonusFreezeEffect = FindObjectOfType<ScriptBonusFreeze>();
	// FindObjectOfType finds only active objects, so each effect and bar must be active at load.
	// The effects are switched off only after their handlers are attached below.
	bonusDoubleEffect = FindObjectOfType<ScriptBonusDouble>();
	bonusFreedomEffect = FindObjectOfType<ScriptBonusFreedom>();
	bonusFrenzyEffect = FindObjectOfType<ScriptBonusFrenzy>();

	//enviroments
	Background = FindObjectOfType<ScriptBackground>();
	Background.OnDispersionFinished += OnDispersionFinished;
	Background.InitEnviroment(Enviroment);
	//bonuses
	bonusDoubleEffect.OnFinish += OnDoubleBonusFinish;
	bonusDoubleEffect.gameObject.SetActive(false);

	bonusFreezeEffect.OnFinish += OnFreezeBonusFinish;
	bonusFreezeEffect.gameObject.SetActive(false);

	bonusFreedomEffect.OnFinish += OnFreedomBonusFinish;
	bonusFreedomEffect.gameObject.SetActive(false);

	bonusFrenzyEffect.gameObject.SetActive(false);

	ScoreBar = FindObjectOfType<ScriptScorebar>();
	Countbar = FindObjectOfType<ScriptCountbar>();
	Lifebar = FindObjectOfType<ScriptLifebar>();
	OrderBar = FindObjectOfType<OrdersController>();

	// Running out of count and losing all lives both end the level through the same handler.
	Countbar.OnElapsed += OnStatusBarElapsed;	
	Lifebar.OnLivesLost += OnStatusBarElapsed;

	tk2dCameraRef = Camera.main.GetComponent<tk2dCamera>();
	// Camera position minus Vector3.back*far/2 moves the centre half the far clip distance
	// forward. With a 1280x720 native size, the box is 1680x1520, leaving 200 units of margin on
	// each side and 400 above and below.
	GameArea = new Bounds(
		Camera.main.transform.position - Vector3.back * Camera.main.farClipPlane / 2,
		new Vector3(
			tk2dCameraRef.nativeResolutionWidth + 400,
			tk2dCameraRef.nativeResolutionHeight + 800,
			Camera.main.farClipPlane));

	LampatienTotalCount = 0;
	
	
	//Features
	foreach (Feature feature in features)
	{
		// Each Feature entry gets its own ScriptFeature instance, positioned by InitPosition and
		// stored back on the entry. Pause and Resume later act through that stored instance.
		ScriptFeature sf = null;
		switch (feature.featureType)
		{
			case Feature.FeatureType.Poleno:
				sf = Instantiate(Resources.Load<ScriptFeature>("Features/Poleno")) as ScriptFeature;
				(sf as ScriptTrunk).Init(feature.startDelay, feature.duration, feature.delay);
				// Poleno is mirrored with 50% chance.
				if (UnityEngine.Random.Range(0, 100) < 50)
				{
					sf.GetComponent<tk2dSprite>().FlipX = true;
				}
				break;
			case Feature.FeatureType.Plamen:
				sf = Instantiate(Resources.Load<ScriptFeature>("Features/FlameHole")) as ScriptFeature;
				(sf as ScriptFlameHole).Init(feature.startDelay, feature.duration, feature.delay);
				break;
			
			case Feature.FeatureType.Balloon:
				sf = Instantiate(Resources.Load<ScriptFeature>("Features/Balloon")) as ScriptFeature;
				break;
			case Feature.FeatureType.Hak:
				sf = Instantiate(Resources.Load<ScriptFeature>("Features/Hak")) as ScriptFeature;
				(sf as ScriptHak).Init(feature.startDelay, feature.duration, feature.delay);
				break;
		}
		sf.InitPosition(feature.position, feature.speed, Enviroment);
		feature.scriptFeature = sf;
	}
    // Init runs last because it uses BonusPrefabs and the bars found above.
    Init();
}
/// <summary>
/// Resumes every feature created in Awake.
/// </summary>
public void StartFeatures()
{
    foreach (Feature f in features)
    {
        f.scriptFeature.Resume();
    }
}

public int LampatienTotalCount { get; private set; }
/// <summary>
/// The end of the background dispersion is what first unpauses spawning after Init, unless the
/// level has already finished.
/// </summary>
private void OnDispersionFinished(ScriptBackground sender)
{
    if (!isLevelFinished)
    {
        isPausedFormations = false;
        isPausedBonuses = false;
    }
}
public void ClearItems()
{
	foreach (ScriptModel item in LevelController.ActiveItems)
	{
		Destroy(item.gameObject);
	}
	LevelController.ActiveItems.Clear();
}
/// <summary>
/// Continue after a loss. LivesByCount refills 3 lives, and Count and OrderByCount refill 20 items.
/// Other modes only clear the finished flag and count the continue. The paused flags set by Finish
/// stay set until Resume or OnDispersionFinished clears them.
/// </summary>
public void PlayOn(ScriptLifebar.LifebarDelegate callback)
{
    isLevelFinished = false;
    continue_used++;
    if (this.LevelMode == ModeType.LivesByCount)
    {
        Lifebar.Refill(3, () => { 
		if (callback != null) 
		{
			callback.Invoke();
		}});
    }
    else if (this.LevelMode == ModeType.Count)
    {
        Countbar.Refill(20, () => { 
		if (callback != null) 
		{
			callback.Invoke();
		}});
    }
    else if (this.LevelMode == ModeType.OrderByCount)
    {
        Countbar.Refill(20, () => { 
		if (callback != null) 
		{
			callback.Invoke();
		}});
    }
}
/// <summary>
/// Same as PlayOn with a smaller refill: 1 life or 10 items.
/// </summary>
public void Refill(ScriptLifebar.LifebarDelegate callback)
{
    isLevelFinished = false;
    continue_used++;
    if (this.LevelMode == ModeType.LivesByCount)
    {
        Lifebar.Refill(1, () => { 
		if (callback != null) 
		{
			callback.Invoke();
		}});
    }
    else if (this.LevelMode == ModeType.Count)
    {
        Countbar.Refill(10, () => { 
		if (callback != null) 
		{
			callback.Invoke();
		}});
    }
    else if (this.LevelMode == ModeType.OrderByCount)
    {
        Countbar.Refill(10, () => { 
		if (callback != null) 
		{
			callback.Invoke();
		}});
    }
}

/// <summary>
/// Finish runs before the event, so listeners already see isLevelFinished true and spawning paused.
/// </summary>
private void OnStatusBarElapsed(object sender)
{
	Finish();
	if (OnLevelElapsed != null)
	{
		OnLevelElapsed(this);
	}
}
public void Pause()
{
	isPausedFormations = true;
	isPausedBonuses = true;
}
public void Resume()
{
	if (!isLevelFinished) {
		isPausedFormations = false;
		isPausedBonuses = false;
	}
}
/// <summary>
/// Pause comes first, then the timed bonuses are ended, then the flag is set.
/// </summary>
public void Finish()
{
	Pause();
	BreakBonuses();
	isLevelFinished = true;
}
public void BreakBonuses()
{
	bonusDoubleEffect.Finish();
	bonusFreedomEffect.Finish();
	bonusFreezeEffect.Finish();
}
/// <summary>
/// gameOverType is set before OnGameOver fires, so listeners can read it.
/// </summary>
public void GameOver(GameOverType type)
{
	Finish();
	gameOverType = type;
	if (OnGameOver != null)
	{
		OnGameOver(this);
	}
}
/// <summary>
/// True if any wave contains the given formation entry; a null waves array gives false.
/// </summary>
public bool Contain(FormationCollectionData formationCollectionData, int formationEntryID)
{
	if (waves == null) return false;
	foreach (Wave wave in this.waves)
	{
		if (wave.Contain(formationCollectionData, formationEntryID)) return true;
	}
	return false;
}
/// <summary>
/// Starts everything paused. Spawning begins only once OnDispersionFinished or Resume clears the
/// flags.
/// </summary>
private void Init()
{
	isPausedFormations = true;
	isPausedBonuses = true;
	gameOverType = GameOverType.None;
	isLevelFinished = false;
	StartCoroutine(FormationController());
	if (BonusPrefabs.Length > 0)
	{
		StartCoroutine(BonusController());
	}
	
	InitBars();
	if (SwordController.GetSword().HasFeature(SwordController.Type.Deflect, this.LevelNumber))
	{
		// Set through the property so the deflect state reaches bombs already in ActiveItems.
		BombDeflectCount = SwordController.GetSword().GetFeature(SwordController.Type.Deflect).GetIntValue();
	}
	else
	{
		BombDeflectCount = 0;
	}
}
/// <summary>
/// The score bar starts with the top friend's score for this level, or 0 when there is none. Each
/// mode then hides the bars it does not use. Count modes load itemsCount into the Countbar, and
/// Count and Target set the score target.
/// </summary>
private void InitBars()
{
	Friend fr = PlayerData.GetTopPlayer(this.LevelNumber);
	int topPlayerScore = 0;
	if (fr != null)
	{
		topPlayerScore = fr.GetScoreByLevel(this.LevelNumber);
	}
	ScoreBar.Init(topPlayerScore, 0);
	switch (LevelMode)
	{
		case ModeType.Order:
			Countbar.gameObject.SetActive(false);
			Lifebar.gameObject.SetActive(false);
			OrderBar.Init(levelOrders);
			OrderBar.gameObject.SetActive(false);
			break;
        case ModeType.OrderByCount:
            Countbar.LevelCount = itemsCount;
            Lifebar.gameObject.SetActive(false);
            OrderBar.Init(levelOrders);
			OrderBar.gameObject.SetActive(false);
            break;
        case ModeType.Ingredients:
	        Countbar.gameObject.SetActive(false);
	        Lifebar.gameObject.SetActive(false);
	        OrderBar.gameObject.SetActive(false);
        	break;
		case ModeType.Time:
			Countbar.gameObject.SetActive(false);
			Lifebar.gameObject.SetActive(false);
			OrderBar.gameObject.SetActive(false);
        	break;
		case ModeType.Energy:
			Countbar.gameObject.SetActive(false);
			Lifebar.gameObject.SetActive(false);
			OrderBar.gameObject.SetActive(false);
        	break;
		case ModeType.Lives:
			Countbar.gameObject.SetActive(false);
			Lifebar.Init();
			Lifebar.gameObject.SetActive(false);
			OrderBar.gameObject.SetActive(false);
        	break;
        case ModeType.LivesByCount:
			Countbar.LevelCount = itemsCount;
            Lifebar.Init();
			Lifebar.gameObject.SetActive(false);
			OrderBar.gameObject.SetActive(false);
            break;
		case ModeType.Count:
			ScoreBar.Target = scoreTarget;
			Countbar.LevelCount = itemsCount;
			Lifebar.gameObject.SetActive(false);
			OrderBar.gameObject.SetActive(false);
			break;
        case ModeType.Target:
			ScoreBar.Target = scoreTarget;
			Countbar.gameObject.SetActive(false);
			Lifebar.gameObject.SetActive(false);
			OrderBar.gameObject.SetActive(false);
			break;
	}
}
public void HideBars()
{
    ScoreBar.Hide();
    Countbar.Hide();
    Lifebar.Hide();
}

/// <summary>
/// For each active item, first a repel pass runs, then a bounds check. Items that leave GameArea
/// are rebounded once by the Bubble feature, cost a life or are simply removed.
/// </summary>
void FixedUpdate() 
{
	for (int i = 0;i < LevelController.ActiveItems.Count;i++)
	{
		if (LevelController.ActiveItems[i] == null) continue;
		
		// A repelling item is pushed away from every non-bomb item within 150 units. Only x and y
		// are used, because the difference is stored as a Vector2.
		if (!bombRepelDisable && LevelController.ActiveItems[i].CanRepel)
		{
			for (int j = 0;j < LevelController.ActiveItems.Count;j++)
			{
				if (LevelController.ActiveItems[j] != null && !LevelController.ActiveItems[j].isBomb)
				{
					Vector2 repelForce = LevelController.ActiveItems[i].transform.position - 
						LevelController.ActiveItems[j].transform.position;
					
					// The push fades linearly to nothing at the 150 edge. At 150, 150/6 = 25
					// cancels 25. At 60 units, 25 - 10 = 15, times 60 times a 0.02 step gives a
					// velocity change of 18.
					if (repelForce.magnitude < 150) {
						repelForce = 
							(repelForce.normalized * 25f - repelForce / 6f)
							* 60 * Time.fixedDeltaTime;
						LevelController.ActiveItems[i].rigidbody.AddForce(repelForce.x, repelForce.y, 0, ForceMode.VelocityChange);
					}
				}
			}
		}
		if(!GameArea.Contains(LevelController.ActiveItems[i].rigidbody.position))
		{
			// Bombs, fruit, bonuses and balloons leave without costing a life.
			if (!LevelController.ActiveItems[i].isBomb
				&& !LevelController.ActiveItems[i].isFruit
				&& !LevelController.ActiveItems[i].isBonus
				&& LevelController.ActiveItems[i].ItemType != FormationItem.ItemType.Balloon)
			{
				// The Bubble feature's int value is the percent chance of a rebound. It applies
				// only to items whose Rebounded is false.
				if (!LevelController.ActiveItems[i].Rebounded && SwordController.GetSword().HasFeature(SwordController.Type.Bubble)
                    && UnityEngine.Random.Range(0, 100) < SwordController.GetSword().GetFeature(SwordController.Type.Bubble).GetIntValue())
				{
					// The rebounded item keeps its x and z, is placed 150 above the bottom of
					// GameArea, and stays in the list.
					Vector3 pos = new Vector3(
						LevelController.ActiveItems[i].rigidbody.position.x,
						GameArea.min.y + 150f,
						LevelController.ActiveItems[i].rigidbody.position.z);
					LevelController.ActiveItems[i].rigidbody.position = pos;
					LevelController.ActiveItems[i].Rebound();
					continue;
				}
				Lifebar.RemoveLife();
			}
			// i-- keeps the loop from skipping the item that shifts into slot i.
			Destroy(LevelController.ActiveItems[i].gameObject);
			LevelController.ActiveItems.RemoveAt(i);
			i--;
		}
	}
}

/// <summary>
/// Drops destroyed entries, then sets scale every frame: 1.2 for non-bomb, non-fruit items while
/// the double effect is active, otherwise 1.
/// </summary>
void Update () 
{
	for (int i = 0;i < LevelController.ActiveItems.Count;i++)
	{
		if (LevelController.ActiveItems[i] == null)
		{
			LevelController.ActiveItems.RemoveAt(i);
			i--;
			continue;
		}
        if (bonusDoubleEffect.gameObject.activeSelf && !LevelController.ActiveItems[i].isBomb && !LevelController.ActiveItems[i].isFruit)
        {
            LevelController.ActiveItems[i].transform.localScale = Vector3.one * 1.2f;
        }
		else
		{
			LevelController.ActiveItems[i].transform.localScale = Vector3.one;
		}
	}
}

//throwing formations
private IEnumerator FormationController()
{
	// False only for the first pass, so group-zero waves are thrown once. Later passes repeat only
	// the grouped waves. For groups [0, 1, 1], pass one throws all three, and each later pass
	// throws the two group-1 waves in a new order.
	bool leaveWavesWithGroupZero = false;
	while (true)
	{
		InitCollections(leaveWavesWithGroupZero);
		int currentWaveIndex = 0;
		foreach (Wave wave in waves)
		{
			// A pause holds the start of the next wave.
			while (isPausedFormations)
			{
				yield return 0;
			}
			
			if (leaveWavesWithGroupZero && wave.GroupID == 0)
				continue;
			
			currentWaveIndex++;
			StartCoroutine(wave.Formation.Throw());
			float delay = wave.Formation.Duration;
			// The wave's Duration keeps counting down while paused. The running formation is
			// marked broken instead of being extended.
			while (delay > 0)
			{
				if (isPausedFormations)
				{
					wave.Formation.isBreaked = true;
				}
				delay -= Time.deltaTime;
				yield return 0;
			}
		}
		// If no wave was thrown in a pass, no later pass throws one either (no waves, or only
		// group-zero waves), and the loop would spin forever without yielding: it ends here.
		if (currentWaveIndex == 0)
		{
			Debug.LogError("Nie je co vyhadzovat!");
			isPausedFormations = true;
			yield break;
		}
		leaveWavesWithGroupZero = true;
	}
}

/// <summary>
/// Shuffles grouped waves in place and calls Init on every wave that will be thrown this pass.
/// Group-zero waves keep their positions, and on later passes they are not initialised.
/// </summary>
private void InitCollections(bool leaveWavesWithGroupZero)
{
	Dictionary<int, int> groupCounter = new Dictionary<int, int>();
	for (int i = 0; i < waves.Length; i++)
	{
		if (groupCounter.ContainsKey(waves[i].GroupID))
		{
			groupCounter[waves[i].GroupID]++;
		}
		else
		{
			groupCounter.Add(waves[i].GroupID, 1);
		}
		if (waves[i].GroupID > 0)
        {
			int nextWaveIndex = 0;
			for (int j = i + 1; j < waves.Length; j++)
			{
				if (waves[j].GroupID == waves[i].GroupID)
				{
					// This compares Range(0, 100) against 100/(k+n) percent. Here k is the number
					// of waves of this group seen up to i, and n is the number of later same-group
					// waves already tried. For the first wave of a group with two later ones, the
					// first swap is certain (100/1) and the second has a 50% chance (100/2).
					if (UnityEngine.Random.Range(0, 100) < 100f / (groupCounter[waves[i].GroupID] + nextWaveIndex))
					{
						Wave wv = waves[i];
						waves[i] = waves[j];
						waves[j] = wv;
					}
					nextWaveIndex++;
				}
			}
		}
		if (leaveWavesWithGroupZero && waves[i].GroupID == 0)
        {
            // do not init this wave...
        }
        else
        {
            waves[i].Init();
        }
	}
}

//throwing bonuses
private IEnumerator BonusController()
{
	// The first bonus comes after a fixed 7 seconds only on the level right after the Double
	// feature's unlock level. Every other delay comes from SwordFeature.GetBonusInterval.
	bool first = true;
	while (true)
	{
        float delay;

        if (first && this.LevelNumber == SwordController.GetSword().GetFeature(SwordController.Type.Double).UnlockLevel + 1)
        {
            delay = 7f;
            first = false;
        }
        else
        {
            delay = SwordFeature.GetBonusInterval(LevelNumber);
        }
		// Time counts down only while bonuses are not paused.
		while (delay > 0)
		{
			if (!isPausedBonuses)
			{
				delay -= Time.deltaTime;
			}
			yield return 0;
		}
		// A null result, when every bonus is the last one thrown or already active, skips this
		// cycle and waits another full interval.
		ScriptModel bonusPrefab = getBonusPrefab();
		if (bonusPrefab != null)
		{
			// lastBonus is updated only when there is more than one prefab. A single bonus
			// therefore never excludes itself.
			if (BonusPrefabs.Length > 1)
				this.lastBonus = bonusPrefab.BonusType;
			
			// Spawned rotated 90 degrees about z at one of three edge positions, then launched
			// toward the screen centre.
			ScriptModel model = (ScriptModel)Instantiate(bonusPrefab, 
				getBonusStartPosition(bonusPrefab.BonusType), Quaternion.Euler(0, 0, 90));
			ActiveItems.Add(model);
			Vector3 bonusForce = getBonusForce(model.transform.position);
			model.rigidbody.AddForce(bonusForce, ForceMode.Impulse);
		}
	}
}
private FormationItem.BonusType lastBonus = FormationItem.BonusType.None;
/// <summary>
/// Chooses uniformly among the prefabs that are neither the last thrown bonus nor an effect
/// currently running.
/// </summary>
private ScriptModel getBonusPrefab()
{
	List<ScriptModel> list = new List<ScriptModel>();
	foreach (ScriptModel bonus in BonusPrefabs)
	{
		if (bonus.BonusType != lastBonus && !isActiveBonus(bonus.BonusType)) list.Add(bonus);
	}
	if (list.Count > 0) return list[UnityEngine.Random.Range(0, list.Count)];
	return null;
}
/// <summary>
/// Left, right and top are equally likely. Side spawns use y in 0..159. A top spawn sits 80 above
/// half the visible height: with a native width of 1280 and a 16:9 aspect, that is 360 + 80 = 440.
/// </summary>
private Vector3 getBonusStartPosition(FormationItem.BonusType bonusType)
{
	int side = UnityEngine.Random.Range(0, 3);
	switch (side)
	{
		case 0: //left-side
			return new Vector3(-840, UnityEngine.Random.Range(0, 160), GetFreeIndent(default(FormationItem.ItemType), bonusType));
		case 1: //right-side
			return new Vector3(840, UnityEngine.Random.Range(0, 160), GetFreeIndent(default(FormationItem.ItemType), bonusType));
		default: //top screen
			return new Vector3(UnityEngine.Random.Range(-640, 640), 
				(0.5f * tk2dCameraRef.nativeResolutionWidth / Camera.main.aspect) + 80,
				GetFreeIndent(default(FormationItem.ItemType), bonusType));
	}
}
/// <summary>
/// The impulse points back toward x = 0 and up to the window-height line. From (-840, 100), with a
/// height of 440, it is (756, 340). From the top, the y part is 0.
/// </summary>
private Vector3 getBonusForce(Vector3 position)
{
	float windowHeight = (0.5f * tk2dCameraRef.nativeResolutionWidth / Camera.main.aspect) + 80;
	return new Vector3(-position.x * 0.9f, windowHeight - position.y, 0);
}
/// <summary>
/// Only Double, Freeze and Freedom have effects that can be active; every other type counts as
/// inactive.
/// </summary>
private bool isActiveBonus(FormationItem.BonusType bonusType)
{
	switch (bonusType)
	{
		case FormationItem.BonusType.Double:
			return bonusDoubleEffect.gameObject.activeSelf;
		case FormationItem.BonusType.Freeze:
			return bonusFreezeEffect.gameObject.activeSelf;
		case FormationItem.BonusType.Freedom:
			return bonusFreedomEffect.gameObject.activeSelf;
		default: return false;
	}
}


//Features
private IEnumerator PumpkinController()
{
	// The Pumpkin feature's float value is re-read each cycle as the delay. The countdown stops
	// while bonuses are paused. The pumpkin then launches from below the centre with 1300 to 1400
	// of upward impulse and up to ±200 sideways.
	while (true)
	{
		double delay = SwordController.GetSword().GetFeature(SwordController.Type.Pumpkin).GetFloatValue();
		while (delay > 0)
		{
			if (!isPausedBonuses)
			{
				delay -= Time.deltaTime;
			}
			yield return 0;
		}
		ScriptModel model = (ScriptModel)Instantiate(PumpkinBonus, 
			new Vector3(0, -560f,
				GetFreeIndent(default(FormationItem.ItemType), FormationItem.BonusType.Pumpkin)), Quaternion.identity);
		ActiveItems.Add(model);
		model.rigidbody.AddForce(new Vector3(
			UnityEngine.Random.Range(-200f, 200f),
			UnityEngine.Random.Range(1300f, 1400f), 0), ForceMode.Impulse);
	}
}
/// <summary>
/// Same spawn cycle as PumpkinController, with its interval from SwordFeature.GetDragonEggInterval.
/// </summary>
private IEnumerator DragonEggController()
{
	while (true)
	{
		double delay = SwordFeature.GetDragonEggInterval();

		while (delay > 0)
		{
			if (!isPausedBonuses)
			{
				delay -= Time.deltaTime;
			}
			yield return 0;
		}
		// Passing BonusType.Pumpkin matters only in that it is not None, which picks
		// GetFreeIndent's bonus depth search.
		ScriptModel model = (ScriptModel)Instantiate(DragonEggBonus, 
			new Vector3(0, -560f,
				GetFreeIndent(default(FormationItem.ItemType), FormationItem.BonusType.Pumpkin)), Quaternion.identity);
		ActiveItems.Add(model);
		model.rigidbody.AddForce(new Vector3(
			UnityEngine.Random.Range(-200f, 200f),
			UnityEngine.Random.Range(1300f, 1400f), 0), ForceMode.Impulse);
	}
}
/// <summary>
/// Same spawn cycle again, with its interval from SwordFeature.GetMoneyBagInterval.
/// </summary>
private IEnumerator MoneyBagController()
{
	while (true)
	{
		double delay = SwordFeature.GetMoneyBagInterval();
		while (delay > 0)
		{
			if (!isPausedBonuses)
			{
				delay -= Time.deltaTime;
			}
			yield return 0;
		}
		ScriptModel model = (ScriptModel)Instantiate(MoneyBagBonus, 
			new Vector3(0, -560f,
				GetFreeIndent(default(FormationItem.ItemType), FormationItem.BonusType.Pumpkin)), Quaternion.identity);
		ActiveItems.Add(model);
		model.rigidbody.AddForce(new Vector3(
			UnityEngine.Random.Range(-200f, 200f),
			UnityEngine.Random.Range(1300f, 1400f), 0), ForceMode.Impulse);
	} 
}

//stars
public void ThrowSpringWave()
{
	// The Vajce feature's level picks the wave. Above 2 gives two rows of 5 launched from opposite
	// ends, 2 gives one row of 7, 1 gives one row of 5, and 0 or no feature throws nothing.
	int springLevel = 0;
	if (SwordController.GetSword().HasFeature(SwordController.Type.Vajce, this.LevelNumber))
	{
		springLevel = SwordController.GetSword().GetFeature(SwordController.Type.Vajce).CurrentLevel;
	}
	if (springLevel > 2)
	{
		StartCoroutine(AnimSpringWave(5, false));
		StartCoroutine(AnimSpringWave(5, true));
	}
	else if (springLevel > 1)
	{
		StartCoroutine(AnimSpringWave(7, false));
	} else if (springLevel > 0)
	{
		StartCoroutine(AnimSpringWave(5, false));
	}
}

/// <summary>
/// Launches itemsCount default-mask items straight up, 0.2 seconds apart, across a 900-wide row
/// centred on x = 0. These items add to TotalItems but do not use up the Countbar.
/// </summary>
private IEnumerator AnimSpringWave(int itemsCount, bool rightSide = false) 
{
	// With 5 items, the spacing is 225 and x runs -450, -225, 0, 225, 450. rightSide reverses the
	// direction. With 7 items, the spacing is 150 over the same span.
	float itemsIndent = 900f / (itemsCount - 1);
	Vector3 startPosition = new Vector3((rightSide ? -1 : 1) * (1 - itemsCount) * itemsIndent / 2, -560f, 
		GetFreeIndent(FormationItem.ItemType.Ananas, FormationItem.BonusType.None));
	for (int i = 0;i < itemsCount;i++) 
	{
		int checked_count = Common.getCheckedCount(defaultItemTypeMask);
		int item_type_index = Common.getIndexFromMask(defaultItemTypeMask, UnityEngine.Random.Range(0, checked_count));
		FormationItem.ItemType item_type = (FormationItem.ItemType)(1 << item_type_index);
		if (item_type == FormationItem.ItemType.Oliva) OliveCount++;

        // Each item gets its own free depth according to its type, so z is recomputed on every
        // step.
        startPosition.z = GetFreeIndent(item_type, FormationItem.BonusType.None);

		ScriptModel model = (ScriptModel)Instantiate(itemsFullPrefab[item_type_index], startPosition, Quaternion.identity);

		TotalItems++;
		model.rigidbody.AddForce(Vector3.up * 1450, ForceMode.Impulse);
		ActiveItems.Add(model);
		startPosition += (rightSide ? -1 : 1) * Vector3.right * itemsIndent;
		yield return new WaitForSeconds(0.2f);
	}
}

//Enums
public enum EnviromentType
{
    /// <summary>
    /// Australia and Brazilia invert gravity and ThrowItem's vertical values, and Vesmir gets zero
    /// gravity; every other value uses the default gravity.
    /// </summary>
    Italy,
    USA,
    Egypt,
    Russia,
    India,
    Vesmir,
    Australia,
    Brazilia,
    Anglicko
}
/// <summary>
/// Passed to GameOver and stored in gameOverType before OnGameOver fires.
/// </summary>
public enum GameOverType
{
	None,
	BombCut
}
/// <summary>
/// Decides which bars InitBars shows. Count, OrderByCount and LivesByCount are the modes where
/// ThrowItem uses up the Countbar.
/// </summary>
public enum ModeType
{
	Time,
	Energy,
	Lives,
	Order,
    Ingredients,
    Count,
	Target,
    OrderByCount,
    LivesByCount
}
}

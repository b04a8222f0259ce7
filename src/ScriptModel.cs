/*
 * Runs one thrown item: Start plays its throw sound and sets its spin, FixedUpdate keeps its
 * shadow, extra rotation and lift, and the remaining methods handle cuts, burning, freezing and
 * rebounds. Cut reacts immediately by turning colliders off, deflecting a deflectable bomb, or
 * splashing or scattering a fruit. After 0.06 s, WaitForCut either breaks the ice shell and keeps
 * the item, or spawns the cut effects and destroys the item. While frozen, the item's own
 * colliders are off and the ice shell's collider is on, so a hit breaks only the ice. A burn
 * trigger fades a burn blend into the materials and afterwards changes how the item breaks apart.
 */
using UnityEngine;
using System.Collections;

public class ScriptModel : MonoBehaviour
{
    public delegate void OnCutEventHandler(ScriptModel sender);
    public event OnCutEventHandler OnCut;

    /// <summary>
    /// Typ itemu
    /// </summary>
    [SerializeField]
    private FormationItem.ItemType itemType;
    /// <summary>
    /// Typ bonusového itemu
    /// </summary>
    [SerializeField]
    private FormationItem.BonusType bonusType;
    /// <summary>
    /// Cut model
    /// </summary>
    [SerializeField]
    private ScriptModelCut item_cut;
    /// <summary>
    /// Burned cut
    /// </summary>
    [SerializeField]
    private ParticleSystem burned_cut;
    /// <summary>
    /// Particle burned
    /// </summary>
    [SerializeField]
    private ParticleSystem burned;
    /// <summary>
    /// Shadow
    /// </summary>
    [SerializeField]
    private tk2dSprite shadow;
    /// <summary>
    /// Bublina
    /// </summary>
    [SerializeField]
    private BubbleScript bubble;
    /// <summary>
    /// Normal model
    /// </summary>
    [SerializeField]
    private GameObject normalModel;

    public FormationItem.ItemType ItemType
    {
        get { return itemType; }
    }
    public FormationItem.BonusType BonusType
    {
        get { return bonusType; }
    }
    /// <summary>
    /// True only while an ice cube is assigned and its object is active; Cut, WaitForCut and
    /// OnTriggerEnter use it to send a hit to the ice instead of the item.
    /// </summary>
    public bool isFreezed
    {
        get {return ice_cube != null && ice_cube.gameObject.activeSelf; }
    }
    [SerializeField]
    private ScriptIceCube ice_cube;

    /// <summary>
    /// Does nothing when no ice cube is assigned; otherwise collision moves from the item's
    /// colliders to the ice shell's collider.
    /// </summary>
    public void Freeze()
    {
        if (ice_cube != null)
        {
            ice_cube.gameObject.SetActive(true);
            ice_cube.collider.enabled = true;
            SetColliderActive(false);
        }
    }
    /// <summary>
    /// Reverses Freeze: the ice is hidden, its collider turned off, and the item's colliders turned
    /// back on.
    /// </summary>
    public void Unfreeze()
    {
        if(ice_cube != null)
        {
            ice_cube.gameObject.SetActive(false);
            ice_cube.collider.enabled = false;
            SetColliderActive(true);
        }
    }
    public void SetColliderActive(bool active)
    {
        // Only colliders on the normalModel object itself are switched, not those on its children.
        Collider[] col = normalModel.GetComponents<Collider>();
        foreach (Collider c in col) c.enabled = active;
    }
    
    /// <summary>
    /// One of these four is chosen at random in Start for balloon items.
    /// </summary>
    private readonly Color BalloonColor1 = new Color(1, 0, 1); 
    private readonly Color BalloonColor2 = new Color(1, 0.84f, 0); 
    private readonly Color BalloonColor3 = new Color(0, 0.67f, 1); 
    private readonly Color BalloonColor4 = new Color(0, 0.77f, 0); 

    /// <summary>
    /// Captured once in Start and reapplied every physics step, so the shadow keeps its original
    /// world offset whatever the item's rotation.
    /// </summary>
    private Vector3 shadowRelativePosition;

    [HideInInspector]
    [SerializeField]
    private int splashCount_min = 1;
    [SerializeField]
    [HideInInspector]
    private int splashCount_max = 1;
    /// <summary>
    /// Splash color
    /// </summary>
    [SerializeField]
    private Color splashColor;
    /// <summary>
    /// Available splash
    /// </summary>
    [SerializeField]
    private ScriptSplash[] availableSplash;
    /// <summary>
    /// Hozeni
    /// </summary>
    [SerializeField]
    private AudioClip throwSound;
    /// <summary>
    /// Rezani
    /// </summary>
    [SerializeField]
    private AudioClip[] cutSounds;
    /// <summary>
    /// Impacty
    /// </summary>
    [SerializeField]
    private AudioClip[] impactSounds;
    /// <summary>
    /// Horeni
    /// </summary>
    [SerializeField]
    private AudioClip burnedSound;
    /// <summary>
    /// Odrazeni nepratel
    /// </summary>
    [SerializeField]
    private AudioClip deflectSound;
    /// <summary>
    /// Enemy pumpkin watch out!
    /// </summary>
    [SerializeField]
    private AudioClip pumpkinSound;

    private readonly Color bombColor_green = new Color(0.2f,1,0.31f);
    private readonly Color bombColor_deflect = new Color(0, 0.68f, 0.93f);
    private readonly Color bombColor_deflect_glow = new Color(0, 0.44f, 0.5f);

    private bool _isDeflectable;
    private bool isBurning;
    /// <summary>
    /// The setter ignores non-bomb items; it writes sharedMaterial, so every renderer that shares
    /// those materials changes colour as well.
    /// </summary>
    public bool isDeflectable
    {
        get { return _isDeflectable; }
        set
        {
            if (isBomb)
            {
                _isDeflectable = value;
                if (_isDeflectable)
                {
                    bombGlow.renderer.sharedMaterial.color = bombColor_deflect_glow;
                    normalModel.renderer.sharedMaterial.color = bombColor_deflect;
                }
                else
                {
                    bombGlow.renderer.sharedMaterial.color = bombColor_green;
                    normalModel.renderer.sharedMaterial.color = bombColor_green;
                }
            }
        }
    }

    [SerializeField]
    private GameObject bombGlow;
    public bool isCritical
    { get; private set; }
    public bool isBurned
    { get; private set; }
    public bool canBurn
    {
        // Bombs, bonus items and balloons never burn.
        get { return !isBomb && !isBonus && ItemType != FormationItem.ItemType.Balloon; }
    }
    /// <summary>
    /// Cleared by a non-frozen Cut and never set back to true in this class.
    /// </summary>
    public bool canSlice = true;
    /// <summary>
    /// Becomes true 0.4 s after a bomb starts and is cleared when a cut deflects the bomb.
    /// </summary>
    public bool CanRepel
    { get; private set; }
    public bool isBomb
    {
        get { return ItemType == FormationItem.ItemType.Bomba; }
    }
    public bool isFruit
    {
        get { return ItemType == FormationItem.ItemType.Jahoda || ItemType ==FormationItem.ItemType.Pomaranc || ItemType == FormationItem.ItemType.Hruska ; }
    }
    public bool isBonus
    {
        get { return bonusType != FormationItem.BonusType.None; }
    }

    public bool Rebounded
    { get; private set; }

    /// <summary>
    /// Extra spin around local Y applied in FixedUpdate, in degrees per 1/60 s: a value of 5 turns
    /// about 300 degrees per second.
    /// </summary>
    private float fixedRotation;

    private void Start()
    {
        ScriptAudio.PlaySound(throwSound);
        shadowRelativePosition = shadow.transform.position - transform.position;

        // Bombs and bonus items get torque only around Z plus the manual Y spin; all other items
        // spin randomly on all three axes.
        if (isBomb || isBonus)
        {
            rigidbody.AddTorque(0, 0, Random.Range(-5f, 5f), ForceMode.VelocityChange);
            fixedRotation = Random.Range(-5f, 5f);
            if (isBomb)
            {
                StartCoroutine(BombRepel());
                // The bomb's own looping AudioSource starts only when ScriptAudio.isSounds is set.
                if (ScriptAudio.isSounds) GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            rigidbody.AddTorque(Random.Range(-5f, 5f), Random.Range(-5f, 5f), Random.Range(-5f, 5f), ForceMode.VelocityChange);
            if (ItemType == FormationItem.ItemType.Balloon)
            {
                // The integer Random.Range excludes its maximum, so rand is 0 to 3 and each case
                // can occur.
                int rand = Random.Range(0, 4);
                switch (rand)
                {
                    // material gives each balloon its own material instance, so balloons get
                    // separate colours, unlike the sharedMaterial writes for bombs.
                    case 0: normalModel.renderer.material.color = BalloonColor1; break;
                    case 1: normalModel.renderer.material.color = BalloonColor2; break;
                    case 2: normalModel.renderer.material.color = BalloonColor3; break;
                    case 3: normalModel.renderer.material.color = BalloonColor4; break;
                }
            }
        }
    }
    private IEnumerator BombRepel()
    {
        yield return new WaitForSeconds(0.4f);
        CanRepel = true;
    }
    private void FixedUpdate()
    {
        transform.Rotate(0,fixedRotation * 60 * Time.fixedDeltaTime,0,Space.Self);
        // Decays the manual spin like angular drag: with angularDrag 0.05 and a 0.02 s step it is
        // multiplied by 0.999 each step.
        fixedRotation *= (1.0f - rigidbody.angularDrag * Time.fixedDeltaTime);
        shadow.transform.position = transform.position + shadowRelativePosition;

        // While the bubble is showing, the item is moved up 360 units per second.
        if (bubble != null && bubble.gameObject.activeSelf) rigidbody.MovePosition(rigidbody.position + Vector3.up * 360 * Time.fixedDeltaTime);

        if(bonusType == FormationItem.BonusType.Double || bonusType == FormationItem.BonusType.Freedom || bonusType == FormationItem.BonusType.Freeze)
        {
            // These three bonus types get an extra upward force every physics step, scaled by the
            // step length.
            rigidbody.AddForce(Vector3.up * 42000 * Time.fixedDeltaTime, ForceMode.Force);
        }
    }
    public void Cut(Vector3 distance, float angle, bool isCritical = false)
    {
        this.isCritical = isCritical;
        // For a frozen item only the ice collider is turned off; the item's own colliders are
        // already off from Freeze.
        if (isFreezed)
        {
            ice_cube.collider.enabled = false;
        }
        else
        {
            SetColliderActive(false);
            canSlice = false;

            if (isBomb) 
            {
                if (isDeflectable)
                {
                    // A deflectable bomb is pushed with an impulse of 1000 along the cut direction
                    // and returns early, so it gets no impact sound and no WaitForCut and stays in
                    // play.
                    rigidbody.AddForce(distance.normalized*1000.0f, ForceMode.Impulse);
                    CanRepel = false;
                    ScriptAudio.PlaySound(deflectSound);
                    return;
                }
            }
            else if (isFruit)
            {
                if (isBurned)
                {
                    ParticleSystem p = (Instantiate(burned_cut, transform.position, Quaternion.Euler(angle+180, -90, 0))) as ParticleSystem;
                    // Particle speed grows with the cut length: a distance of magnitude 300
                    // multiplies it by 4.
                    p.startSpeed *= 1 + distance.magnitude/100;
                    Destroy(p.gameObject, p.duration);
                }
                else
                {
                    // An unburned fruit splashes at once; the fruit branch of WaitForCut adds
                    // nothing before the item is destroyed.
                    CreateSplash(distance, angle);
                }
            }
            
            if (impactSounds.Length > 0) ScriptAudio.PlaySound(impactSounds[Random.Range(0, impactSounds.Length)]);
        }
        // Reached for frozen items and for every non-deflected item.
        StartCoroutine(WaitForCut(distance, angle));
    }
    private IEnumerator WaitForCut(Vector3 distance, float angle)
    {
        // After the delay, isFreezed is checked again; a frozen item keeps living after the ice
        // breaks, and every other item is destroyed at the end of this branch.
        yield return new WaitForSeconds(0.06f);
        if (isFreezed)
        {
            rigidbody.AddForce(distance.normalized*150,ForceMode.Impulse);
            ice_cube.Cut(distance, angle);
            
            // The item's own colliders come back only after a second 0.06 s wait.
            yield return new WaitForSeconds(0.06f);
            
            SetColliderActive(true);
        }
        else
        {
            if (isFruit)
            {
            }
            else if(ItemType == FormationItem.ItemType.Balloon)
            {
                // The splash takes the balloon's random colour and is drawn in front.
                splashColor = normalModel.renderer.material.color;
                CreateSplash(distance, angle, true);
            }
            else if(isBurned)
            {
                ParticleSystem burnedCut = (Instantiate(burned_cut, transform.position, Quaternion.Euler(angle+180, -90, 0))) as ParticleSystem;
                burnedCut.startSpeed *= 1 + distance.magnitude/100;
                Destroy(burnedCut.gameObject,burnedCut.duration);
            }
            else
            {
                // The remaining cases, including bombs that were not deflected, spawn the cut
                // model; the distance passes unscaled, unlike the ice cut, which doubles it.
                ScriptModelCut model_cut = (Instantiate(item_cut, transform.position, Quaternion.identity)) as ScriptModelCut;
                model_cut.transform.Rotate(0, 0, angle, Space.World);
                model_cut.transform.localScale = transform.localScale;
                model_cut.Init(distance, angle, isCritical);

                CreateSplash(distance, angle);
                if (bonusType == FormationItem.BonusType.Pumpkin || bonusType == FormationItem.BonusType.MoneyBag)
                {
                    if (bonusType == FormationItem.BonusType.Pumpkin) ScriptAudio.PlaySound(pumpkinSound);
                    Destroy(model_cut.gameObject, 2);
                }
            }
            if (cutSounds.Length > 0) ScriptAudio.PlaySound(cutSounds[Random.Range(0, cutSounds.Length)]);
            Destroy(gameObject);
        }
    }
    private void CreateSplash(Vector3 distance, float angle, bool front = false)
    {
        // The +1 makes the maximum inclusive: min 1 and max 3 give one, two or three splashes;
        // with no splash prefabs the loop runs but spawns nothing.
        for (int i = Random.Range(splashCount_min, splashCount_max+1); i > 0; i--)
        {
            if (availableSplash.Length > 0)
            {
                int splashIndex = Random.Range(0, availableSplash.Length);
                ScriptSplash splashPrefab = availableSplash[splashIndex];
                // Example: distance (600,0,0) puts the splash 100 plus 0 to 200 units along +X
                // from the item.
                Vector3 splashPosition = transform.position + distance.normalized * Random.Range(0f, 200f) + distance / 6;
                // Front splashes sit at z -300 and all others at z 5150.
                splashPosition = new Vector3(splashPosition.x, splashPosition.y, front? -300: 5150);
                // Faces back along the cut angle with a random spread of up to 60 degrees either
                // way.
                ScriptSplash splash = (Instantiate(splashPrefab, splashPosition, Quaternion.Euler(0, 0, angle - 180 + Random.Range(-60f, 60f)))) as ScriptSplash;
                splash.color = splashColor;
                if (front)
                {
                    // Front splashes use a fixed scale of 2.5 and last a random 5 to 10 s.
                    splash.scale = 2.5f;
                    splash.Duration = Random.Range(5.0f, 10.0f);
                }
                else
                {
                    splash.scale = Random.Range(0.6f, 1.3f);
                }
            }
        }
    }
    private void OnTriggerEnter(Collider collider)
    {
        // Only objects tagged "BurnItem" count, and items that cannot burn or are already burning
        // ignore them.
        if (collider.gameObject.tag == "BurnItem" && canBurn && !isBurning)
        {
            if (isFreezed)
            { 
                ice_cube.collider.enabled = false;
                // A frozen item loses only its ice here, through WaitForCut with a zero distance,
                // so the impulse is zero and the item does not start burning.
                StartCoroutine(WaitForCut(Vector3.zero, 0));
            }
            else
            {
                StartCoroutine(AnimBurn());
                ScriptAudio.PlaySound(burnedSound);
            }
        }
    }
    private IEnumerator AnimBurn()
    {
        // isBurning is set first so that repeated triggers are ignored; isBurned is set only once
        // the fade completes, so a cut during the fade takes the unburned paths.
        isBurning = true;
        burned.gameObject.SetActive(true);
        Renderer[] renderers = normalModel.GetComponentsInChildren<Renderer>();
        float t = 0;
        while (t < 1)
        {
            foreach (Renderer renderer in renderers)
            {
                renderer.material.SetFloat("_Blend", t);
            }
            yield return null;
            // At a rate of 2 per second, the _Blend value on every child renderer's material
            // reaches 1 after about half a second.
            t += 2 * Time.deltaTime;
        }
        isBurned = true;
    }

    public void Rebound()
    {
        Unfreeze();

        // Clamps X into the range -540 to 540 before the bubble holds the item in place.
        if(rigidbody.position.x > 540) rigidbody.position = new Vector3(540, rigidbody.position.y, rigidbody.position.z);
        if(rigidbody.position.x < -540) rigidbody.position = new Vector3(-540, rigidbody.position.y, rigidbody.position.z);

        bubble.gameObject.SetActive(true);
        Rebounded = true;        
        StartCoroutine(ReboundCoroutine());
    }
    private IEnumerator ReboundCoroutine()
    {
        // The rigidbody becomes kinematic one frame after Rebound, not immediately.
        yield return null;

        rigidbody.isKinematic = true;
        bubble.transform.position = transform.position + Vector3.back * 150;
        // The bubble is placed 150 units toward -Z and turned so its forward axis points along the
        // camera's backward direction, with the camera's up as its up.
        bubble.transform.LookAt(bubble.transform.position + Camera.main.transform.rotation * Vector3.back, Camera.main.transform.rotation * Vector3.up);
        // After 2.2 s the item is released, the bubble's Puk is called, and a small random spin is
        // added.
        yield return new WaitForSeconds(2.2f);
        rigidbody.isKinematic = false;
        bubble.Puk();
        rigidbody.AddTorque(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f), ForceMode.VelocityChange);
    }
}

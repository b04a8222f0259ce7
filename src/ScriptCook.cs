using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The cook with a speech bubble: tutorials during a level, the result screen with the cup, fail
/// reasons. Init picks the pose and place and empties the bubble, AddBubble adds lines (and
/// icons), ShowCook pops the cook in and reports On, HideCook pops it out and deactivates it.
/// A tutorial cook (RukaHore) goes on the player's next tap; the Trash cook goes after a while by
/// itself; the others stay until HideCook.
/// </summary>
public class ScriptCook : MonoBehaviour
{
    public enum Type
    {
        LevelFailed,
        NoLives,
        NoBomb,
        RukaHore,
        Result,
        Trash
    }

    public enum State
    {
        Off,
        SlidingOn,
        On,
        SlidingOff
    }

    private const float SLIDE_TIME = 0.4f;
    private const float TRASH_SHOW_TIME = 3f;
    private const float CUP_TIME = 0.5f;

    #region Inspector

    [SerializeField]
    private tk2dSprite body;

    [SerializeField]
    private GameObject bubble;

    [SerializeField]
    private EasyFontTextMesh bubbleText;

    [SerializeField]
    private tk2dSprite[] bubbleIcons;

    [SerializeField]
    private GameObject cup;

    #endregion Inspector

    public event Action<ScriptCook> OnStatusChanged;

    private Action<ScriptCook> showCallback;
    private State currentState = State.Off;
    private Type cookType;
    private int iconCount = 0;
    private float onTime;

    #region Properties

    public State CurrentState
    {
        get
        {
            return currentState;
        }
        private set
        {
            currentState = value;
            if (showCallback != null)
            {
                showCallback(this);
            }
            if (OnStatusChanged != null)
            {
                OnStatusChanged(this);
            }
        }
    }

    public Type CookType
    {
        get
        {
            return cookType;
        }
    }

    #endregion Properties

    /// <summary>
    /// The cook is hidden until shown: the game reads an active cook as one on screen.
    /// </summary>
    void Awake()
    {
        if (currentState == State.Off)
        {
            gameObject.SetActive(false);
        }
    }

    public void Init(Type type, float posX, bool flip)
    {
        cookType = type;
        transform.localPosition = new Vector3(posX, transform.localPosition.y, transform.localPosition.z);
        body.SetSprite("cook_" + type.ToString());
        body.FlipX = flip;

        bubbleText.Text = string.Empty;
        bubble.SetActive(false);
        iconCount = 0;
        foreach (tk2dSprite icon in bubbleIcons)
        {
            icon.gameObject.SetActive(false);
        }
        cup.SetActive(false);
    }

    /// <summary>
    /// Each call adds a line to the bubble; icons fill the bubble's icon places in order.
    /// </summary>
    public void AddBubble(string text, string[] icons = null)
    {
        bubble.SetActive(true);
        bubbleText.Text = string.IsNullOrEmpty(bubbleText.Text) ? text : bubbleText.Text + "\n" + text;

        if (icons != null)
        {
            foreach (string icon in icons)
            {
                if (iconCount < bubbleIcons.Length)
                {
                    bubbleIcons[iconCount].SetSprite(icon);
                    bubbleIcons[iconCount].gameObject.SetActive(true);
                    iconCount++;
                }
            }
        }
    }

    /// <summary>
    /// The callback hears every state change of this showing (the next ShowCook replaces it).
    /// </summary>
    public void ShowCook(Action<ScriptCook> onStatusChanged)
    {
        showCallback = onStatusChanged;
        // Set before activating, so a first Awake does not take the cook for a hidden one.
        currentState = State.SlidingOn;
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(AnimShow());
    }

    public void HideCook()
    {
        if (gameObject.activeInHierarchy && (currentState == State.On || currentState == State.SlidingOn))
        {
            StopAllCoroutines();
            StartCoroutine(AnimHide());
        }
    }

    public void StartCupAnimation(bool cupChanged)
    {
        StartCoroutine(AnimCup(cupChanged));
    }

    void Update()
    {
        if (currentState != State.On)
        {
            return;
        }

        switch (cookType)
        {
            case Type.RukaHore:
                if (Input.GetMouseButtonDown(0) || IsTouchBegan())
                {
                    HideCook();
                }
                break;

            case Type.Trash:
                if (Time.realtimeSinceStartup - onTime > TRASH_SHOW_TIME)
                {
                    HideCook();
                }
                break;
        }
    }

    private bool IsTouchBegan()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Pops in on real time, so the cook also shows while the game's time is stopped.
    /// </summary>
    private IEnumerator AnimShow()
    {
        CurrentState = State.SlidingOn;
        yield return StartCoroutine(AnimScale(Vector3.zero, Vector3.one, true));
        onTime = Time.realtimeSinceStartup;
        CurrentState = State.On;
    }

    private IEnumerator AnimHide()
    {
        CurrentState = State.SlidingOff;
        yield return StartCoroutine(AnimScale(transform.localScale, Vector3.zero, false));
        CurrentState = State.Off;
        gameObject.SetActive(false);
    }

    private IEnumerator AnimScale(Vector3 from, Vector3 to, bool easeOut)
    {
        float startTime = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
            transform.localScale = easeOut ? myTween.easeOutBack(from, to, t) : Vector3.Lerp(from, to, t);
            yield return null;
            t = (Time.realtimeSinceStartup - startTime) / SLIDE_TIME;
        }
        transform.localScale = to;
    }

    /// <summary>
    /// With the cup won, the cup grows in beside the cook; otherwise the cook only gives a hop.
    /// </summary>
    private IEnumerator AnimCup(bool cupChanged)
    {
        Transform animated = cupChanged ? cup.transform : transform;
        cup.SetActive(cupChanged);

        float startTime = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
            animated.localScale = cupChanged ? myTween.easeOutBack(Vector3.zero, Vector3.one, t) : myTween.easePulse(Vector3.one, 0.1f, t);
            yield return null;
            t = (Time.realtimeSinceStartup - startTime) / CUP_TIME;
        }
        animated.localScale = Vector3.one;
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Modal dialog base. ShowDialog slides the dialog on from above its rest position, setting
/// ResultState slides it off again. Both slides run in real time, so they also play while the game
/// is paused with Time.timeScale zero. OnStatusChanged is raised on every state change.
/// A dialog given cook types with InitCook shows its cook, of the first type, while it is open.
/// </summary>
public class Dialog : MonoBehaviour
{
    public enum Result { None, Close, Retry, Next, PlayOn, Refill, EndGame }
    public enum State { On, SlidingOn, SlidingOff, Off }

    #region Constants
    private const float SLIDE_DURATION = 0.3f;
    private const float SLIDE_OFFSET = 800f;
    private const float COOK_POS_X = -490f;
    #endregion Constants

    #region Fields
    // Dialogs from ShowDialog until they are fully off; the last one is on top.
    private static List<Dialog> openDialogs = new List<Dialog>();

    private State state = State.Off;
    private Result result = Result.None;
    private bool hasRestPosition = false;
    private Vector3 restPosition;
    private int slideCounter = 0;

    [SerializeField] private ScriptCook cook;
    #endregion Fields

    public event Action<Dialog> OnStatusChanged;

    #region Properties
    public Result ResultState
    {
        get { return result; }
        protected set
        {
            result = value;
            // Only an open dialog closes; a result set while it is off or closing is just kept.
            if (state == State.On || state == State.SlidingOn)
            {
                StartCoroutine(SlideOff());
            }
        }
    }

    public State CurrentState
    {
        get { return state; }
    }

    /// <summary>
    /// The cook types of the last InitCook, null for none.
    /// </summary>
    protected ScriptCook.Type[] CookTypes { get; private set; }
    #endregion Properties

    #region Methods
    /// <summary>
    /// The topmost dialog that is open or still closing, or null.
    /// </summary>
    public static Dialog GetActiveDialog()
    {
        openDialogs.RemoveAll(d => d == null);
        if (openDialogs.Count == 0)
        {
            return null;
        }
        return openDialogs[openDialogs.Count - 1];
    }

    public void ShowDialog()
    {
        if (state == State.On || state == State.SlidingOn)
        {
            return;
        }

        gameObject.SetActive(true);
        if (!hasRestPosition)
        {
            restPosition = transform.localPosition;
            hasRestPosition = true;
        }

        openDialogs.Remove(this);
        openDialogs.Add(this);

        result = Result.None;
        SetState(State.SlidingOn);
        OnShow();
        if (CookTypes != null)
        {
            cook.Init(CookTypes[0], COOK_POS_X, false);
            cook.ShowCook(null);
        }
        StartCoroutine(SlideOn());
    }

    public void CloseDialog()
    {
        ResultState = Result.Close;
    }

    public virtual void OnClosePressed()
    {
        ResultState = Result.Close;
    }

    public void InitCook(ScriptCook.Type[] cookTypes)
    {
        CookTypes = cookTypes;
    }

    protected virtual void OnShow()
    {
    }

    protected virtual void OnHide()
    {
    }

    protected virtual void OnSlidedOn()
    {
    }

    private void SetState(State newState)
    {
        state = newState;
        if (OnStatusChanged != null)
        {
            OnStatusChanged(this);
        }
    }

    private IEnumerator SlideOn()
    {
        int slide = ++slideCounter;
        Vector3 startPosition = restPosition + Vector3.up * SLIDE_OFFSET;
        float startTime = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
            transform.localPosition = myTween.easeOutBack(startPosition, restPosition, t);
            yield return null;
            // A close started meanwhile owns the position from then on.
            if (slide != slideCounter)
            {
                yield break;
            }
            t = (Time.realtimeSinceStartup - startTime) / SLIDE_DURATION;
        }
        transform.localPosition = restPosition;

        SetState(State.On);
        OnSlidedOn();
    }

    private IEnumerator SlideOff()
    {
        int slide = ++slideCounter;
        SetState(State.SlidingOff);
        OnHide();
        if (CookTypes != null)
        {
            cook.HideCook();
        }

        Vector3 startPosition = transform.localPosition;
        Vector3 finalPosition = restPosition + Vector3.up * SLIDE_OFFSET;
        float startTime = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
            transform.localPosition = myTween.easeInBack(startPosition, finalPosition, t);
            yield return null;
            if (slide != slideCounter)
            {
                yield break;
            }
            t = (Time.realtimeSinceStartup - startTime) / SLIDE_DURATION;
        }
        transform.localPosition = finalPosition;

        openDialogs.Remove(this);
        SetState(State.Off);
        // A handler may have shown the dialog again.
        if (state == State.Off)
        {
            gameObject.SetActive(false);
        }
    }
    #endregion Methods
}

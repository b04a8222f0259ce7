/*
 * Show and Hide drive a four-state machine whose every transition goes through SetState, and each
 * starts a Slide coroutine that tweens localPosition linearly between the rest position and a
 * point 1400 units to its left. The rest position is taken once, on the first Show, from wherever
 * the object sits then. Each Slide takes a number from slideCounter, so starting a new slide makes
 * any older one stop after its next frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slide-in panel base. Show slides the panel in from the left of its rest position and Hide slides
/// it out again, in real time. OnStatusChanged is raised on every state change.
/// </summary>
public class Area : MonoBehaviour
{
    public enum State { On, SlidingOn, SlidingOff, Off }

    #region Constants
    private const float SLIDE_DURATION = 0.3f;
    private const float SLIDE_OFFSET = 1400f;
    #endregion Constants

    #region Fields
    private State state = State.Off;
    private bool hasRestPosition = false;
    private Vector3 restPosition;
    private int slideCounter = 0;
    #endregion Fields

    public event Action<Area> OnStatusChanged;

    #region Properties
    public State CurrentState
    {
        get { return state; }
    }
    #endregion Properties

    #region Methods
    public void Show()
    {
        // Repeated Show calls while showing or shown do nothing. A Show during SlidingOff is
        // accepted and restarts the slide from the off-screen point.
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
        SetState(State.SlidingOn);
        StartCoroutine(Slide(restPosition + Vector3.right * -SLIDE_OFFSET, restPosition, State.On));
    }

    public void Hide()
    {
        if (state == State.Off || state == State.SlidingOff)
        {
            return;
        }

        SetState(State.SlidingOff);
        // An inactive object cannot run a coroutine, so the panel goes straight to Off and the
        // event is raised twice, for SlidingOff and then Off.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Slide(transform.localPosition, restPosition + Vector3.right * -SLIDE_OFFSET, State.Off));
        }
        else
        {
            SetState(State.Off);
        }
    }

    private void SetState(State newState)
    {
        state = newState;
        if (OnStatusChanged != null)
        {
            OnStatusChanged(this);
        }
    }

    private IEnumerator Slide(Vector3 startPosition, Vector3 finalPosition, State finalState)
    {
        // Only the slide holding the latest number writes the position and sets the final state.
        int slide = ++slideCounter;
        float startTime = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
            transform.localPosition = Vector3.Lerp(startPosition, finalPosition, t);
            yield return null;
            // A later Show or Hide owns the position from then on.
            if (slide != slideCounter)
            {
                yield break;
            }
            // Real time ignores Time.timeScale: 0.15 s after the start, t is 0.5. A long frame can
            // push t past 1, which is why finalPosition is assigned after the loop.
            t = (Time.realtimeSinceStartup - startTime) / SLIDE_DURATION;
        }
        transform.localPosition = finalPosition;

        SetState(finalState);
        // A handler of the Off event may have called Show again, so the object is deactivated only
        // if the state is still Off.
        if (state == State.Off)
        {
            gameObject.SetActive(false);
        }
    }
    #endregion Methods
}

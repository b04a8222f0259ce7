using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dialog : MonoBehaviour
{
    public enum Result { None, Close, Retry, Next, PlayOn, Refill, EndGame }
    public enum State { On, SlidingOn, SlidingOff, Off }
    public event Action<Dialog> OnStatusChanged;

    public static Dialog GetActiveDialog() => throw null;
    public Result ResultState { get => throw null; protected set => throw null; }
    public State CurrentState => throw null;
    public void ShowDialog() => throw null;
    public void CloseDialog() => throw null;
    public virtual void OnClosePressed() => throw null;
    public void InitCook(ScriptCook.Type[] cookTypes) => throw null;
    protected virtual void OnShow() => throw null;
    protected virtual void OnHide() => throw null;
    protected virtual void OnSlidedOn() => throw null;
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Area : MonoBehaviour
{
    public enum State { On, SlidingOn, SlidingOff, Off }
    public event Action<Area> OnStatusChanged;
    public State CurrentState => throw null;
    public void Show() => throw null;
    public void Hide() => throw null;
}

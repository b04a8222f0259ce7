using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptText : MonoBehaviour
{
    public enum State { On }
    public event Action<ScriptText> OnStateChanged;
    public State CurrentState => throw null;
    public string Text { set => throw null; }
    public string LocalizedKey { set => throw null; }
}

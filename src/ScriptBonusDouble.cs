using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptBonusDouble : MonoBehaviour
{
    public event Action<object> OnFinish;
    public int Score { get => throw null; set => throw null; }
    public void Finish() => throw null;
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptBonusFreeze : MonoBehaviour
{
    public event Action<object> OnFinish;
    public float TimeScale => throw null;
    public void Finish() => throw null;
}

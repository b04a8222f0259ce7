using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptBonusFreedom : MonoBehaviour
{
    public event Action<object> OnFinish;
    public void Activate() => throw null;
    public void Finish() => throw null;
}

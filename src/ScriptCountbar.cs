using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptCountbar : MonoBehaviour
{
    public event Action<ScriptCountbar> OnElapsed;
    public int LevelCount { get => throw null; set => throw null; }
    public void Refil(int count, Action onFinished) => throw null;
    public void Hide() => throw null;
}

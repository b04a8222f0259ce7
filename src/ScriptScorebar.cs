using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptScorebar : MonoBehaviour
{
    public static int ScorePerItem { get => throw null; set => throw null; }
    public event Action<ScriptScorebar> OnTargetCompleted;
    public int Score { get => throw null; set => throw null; }
    public int BonusScore { get => throw null; set => throw null; }
    public int Target { set => throw null; }
    public bool EnableStarAnim { set => throw null; }
    public Vector3 TargetSpritePosition => throw null;
    public void Init(int topPlayerScore, int score) => throw null;
    public void Show(Action onFinished) => throw null;
    public void Hide() => throw null;
    public void StartFinalAnim() => throw null;
}

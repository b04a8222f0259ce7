using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptBlitzEffect : MonoBehaviour
{
    public event Action<ScriptBlitzEffect> OnChainLevelChanged;
    public int Level => throw null;
    public int ItemsInChain { get => throw null; set => throw null; }
    public int MaxChain => throw null;
    public int ChainStartCount => throw null;
    public int ChainLostCounter => throw null;
    public int ExtremeChainCount => throw null;
    public float DeltaTimescale => throw null;
    public void Break() => throw null;
}

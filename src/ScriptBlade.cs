using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptBlade : MonoBehaviour
{
    public enum BladeType { Default, Freeze, Freedom, Double }
    public static BladeType DefaultType { get => throw null; set => throw null; }
    public event Action<ScriptBlade> OnCombo;
    public event Action<ScriptBlade, ScriptModel> OnModelHit;
    public event Action<ScriptBlade, ScriptFeature> OnFeatureHit;
    public bool isInterrupted => throw null;
    public Vector3 LastCutPosition => throw null;
    public int ItemsInCombo => throw null;
    public void MoveTo(Vector3 position) => throw null;
    public void DisableAllEmissions() => throw null;
}

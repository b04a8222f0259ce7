using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptShake : MonoBehaviour { public void Shake(float intensity, float duration) => throw null; }

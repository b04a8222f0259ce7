using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptTrunk : ScriptFeature { public void Init(float startDelay, float duration, float delay) => throw null; }

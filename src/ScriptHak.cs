using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptHak : ScriptFeature { public void Init(float startDelay, float duration, float delay) => throw null; }

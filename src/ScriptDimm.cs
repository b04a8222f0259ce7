using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptDimm : MonoBehaviour { public void Show(float alpha) => throw null; }

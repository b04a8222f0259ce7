using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PauseButton : MonoBehaviour { public void Show() => throw null; public void Hide() => throw null; }

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayDialog : Dialog { public void Init(int level) => throw null; }

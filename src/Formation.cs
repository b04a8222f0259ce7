using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Formation
{
    public float Duration => throw null;
    public bool isBreaked { set => throw null; }
    public IEnumerator Throw() => throw null;
}

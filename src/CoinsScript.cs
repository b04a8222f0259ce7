using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinsScript : MonoBehaviour
{
    public enum Type { Stars }
    public void Init(Type type, bool flag, Vector3 target, int count) => throw null;
}

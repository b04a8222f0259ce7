using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwordPanel : MonoBehaviour
{
    public static bool isActive => throw null;
    public void Hide() => throw null;
}

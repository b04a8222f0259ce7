using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptChainText : MonoBehaviour
{
    public string LocalizedKey { set => throw null; }
    public int scoreBonus { set => throw null; }
}

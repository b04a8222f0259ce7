using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextController : MonoBehaviour
{
    public void CreateDeflectText(Vector3 position, int deflectsLeft) => throw null;
    public void CreateCoinsText(Vector3 position, int coins) => throw null;
    public void CreateCriticalText(Vector3 position, int score) => throw null;
    public void CreateComboText(Vector3 position, int score, int comboModifier) => throw null;
}

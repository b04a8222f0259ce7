using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptLifebar : MonoBehaviour
{
    public delegate void LifebarDelegate();
    public event Action<object> OnLivesLost;
    public event Action<object, int> OnBonus;
    public int Lives => throw null;
    public void Init() => throw null;
    public void Refil(int lives, LifebarDelegate onFinished) => throw null;
    public void RemoveLife() => throw null;
    public void Grow() => throw null;
    public void ShowNoWasteBonus(LifebarDelegate onFinished) => throw null;
    public void Show(Action onFinished) => throw null;
    public void Hide() => throw null;
}

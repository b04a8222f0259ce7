using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptCook : MonoBehaviour
{
    public enum Type { LevelFailed, NoLives, NoBomb, RukaHore, Result, Trash }
    public enum State { On }
    public event Action<ScriptCook> OnStatusChanged;
    public State CurrentState => throw null;
    public Type CookType => throw null;
    public void Init(Type type, float posX, bool flip) => throw null;
    public void AddBubble(string text, string[] icons = null) => throw null;
    public void ShowCook(Action<ScriptCook> onStatusChanged) => throw null;
    public void HideCook() => throw null;
    public void StartCupAnimation(bool cupChanged) => throw null;
}

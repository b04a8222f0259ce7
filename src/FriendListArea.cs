using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendListArea : Area
{
    public enum PositionResultChange { None, Cup, NoCup }
    public event Action<PositionResultChange> OnAnimationEnded;
    public void Init(int level) => throw null;
    public void StartChangePositionAnimation(int score) => throw null;
}

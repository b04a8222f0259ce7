using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OrdersController : MonoBehaviour
{
    public event Action<object> OnCompleted;
    public bool isCompletedAll => throw null;
    public ScriptOrder CurrentOrder => throw null;
    public void Init(ScriptOrder.Type[] orders) => throw null;
    public void Show(Action onFinished) => throw null;
    public void Hide() => throw null;
    public int GetItemsMask() => throw null;
    public void TakeIn(FormationItem.ItemType itemType) => throw null;
    public void ResetOrder(Action onFinished, bool flag) => throw null;
    public bool Contain(FormationItem.ItemType itemType) => throw null;
    public float GetPercOfIssue() => throw null;
}

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The pizza-orders bar of the order levels: the level's pizzas are made one after another from
/// the ingredients sliced. A wrong item sliced sends the current pizza to the trash.
/// </summary>
public class OrdersController : MonoBehaviour
{
    #region Fields

    private const float ShowTime = 0.5f;
    private const float TrashTime = 0.6f;
    private const float TrashTutorialTime = 1.5f;

    public event Action<object> OnCompleted;

    [SerializeField]
    private ScriptOrder order;
    [SerializeField]
    private tk2dTextMesh ordersText;
    /// <summary>
    /// Shown while a pizza goes to the trash.
    /// </summary>
    [SerializeField]
    private GameObject trash;

    private ScriptOrder.Type[] orders = new ScriptOrder.Type[0];
    private int currentIndex;

    #endregion

    #region Properties

    public bool isCompletedAll
    {
        get { return currentIndex >= orders.Length; }
    }

    public ScriptOrder CurrentOrder
    {
        get { return order; }
    }

    #endregion

    public void Init(ScriptOrder.Type[] orders)
    {
        this.orders = orders;
        currentIndex = 0;
        if (!isCompletedAll)
        {
            order.Init(orders[0]);
        }
        trash.SetActive(false);
        UpdateText();
    }

    public void Show(Action onFinished)
    {
        gameObject.SetActive(true);
        StartCoroutine(WaitAndCall(ShowTime, onFinished));
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The ingredients the current pizza still needs; 0 when every pizza is done.
    /// </summary>
    public int GetItemsMask()
    {
        return isCompletedAll ? 0 : order.GetItemsMask();
    }

    /// <summary>
    /// A needed piece goes on the pizza. A finished pizza is served and the next one started;
    /// after the last one OnCompleted is raised.
    /// </summary>
    public void TakeIn(FormationItem.ItemType itemType)
    {
        if (isCompletedAll || !order.TakeIn(itemType) || !order.isCompleted)
        {
            return;
        }
        currentIndex++;
        UpdateText();
        if (isCompletedAll)
        {
            if (OnCompleted != null)
            {
                OnCompleted(this);
            }
        }
        else
        {
            order.Init(orders[currentIndex]);
        }
    }

    /// <summary>
    /// The current pizza starts again from nothing. With showTrash the trash stays on screen
    /// longer, so the player sees why.
    /// </summary>
    public void ResetOrder(Action onFinished, bool showTrash)
    {
        if (!isCompletedAll)
        {
            order.ResetIngredients();
        }
        trash.SetActive(true);
        StartCoroutine(WaitAndCall(showTrash ? TrashTutorialTime : TrashTime, () =>
        {
            trash.SetActive(false);
            if (onFinished != null)
            {
                onFinished();
            }
        }));
    }

    public bool Contain(FormationItem.ItemType itemType)
    {
        return !isCompletedAll && order.Contain(itemType);
    }

    /// <summary>
    /// Percentage of the level's pizzas served.
    /// </summary>
    public float GetPercOfIssue()
    {
        return orders.Length == 0 ? 0f : 100f * currentIndex / orders.Length;
    }

    private void UpdateText()
    {
        ordersText.text = currentIndex + "/" + orders.Length;
    }

    private IEnumerator WaitAndCall(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        if (action != null)
        {
            action();
        }
    }
}

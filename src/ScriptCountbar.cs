using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The bar of the throws left. Reaching 0 is reported once through OnElapsed; a refill arms it
/// again.
/// </summary>
public class ScriptCountbar : MonoBehaviour
{
    #region Fields

    private const float RefillTime = 0.8f;

    public event Action<ScriptCountbar> OnElapsed;

    [SerializeField]
    private tk2dTextMesh countText;

    private int levelCount;

    #endregion

    #region Properties

    public int LevelCount
    {
        get { return levelCount; }
        set
        {
            bool elapsed = levelCount > 0 && value <= 0;
            levelCount = Math.Max(value, 0);
            countText.text = levelCount.ToString();
            if (elapsed && OnElapsed != null)
            {
                OnElapsed(this);
            }
        }
    }

    #endregion

    /// <summary>
    /// Adds throws (a continue), then calls onFinished once the bar has counted them up.
    /// </summary>
    public void Refill(int count, Action onFinished)
    {
        LevelCount += count;
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitAndCall(RefillTime, onFinished));
        }
        else if (onFinished != null)
        {
            onFinished();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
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

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The lives bar of the "no waste" levels: 3 lives, one lost for every ingredient that falls
/// unsliced. Losing the last is reported once through OnLivesLost. At the end of a level each life
/// left pays a bonus through OnBonus.
/// </summary>
public class ScriptLifebar : MonoBehaviour
{
    #region Fields

    public delegate void LifebarDelegate();

    private const int MaxLives = 3;
    private const int BonusPerLife = 50;
    private const float BonusTime = 0.8f;
    private const float ShowTime = 0.5f;
    private const float RefillTime = 0.8f;
    private const float GrowScale = 1.3f;

    public event Action<object> OnLivesLost;
    public event Action<object, int> OnBonus;

    [SerializeField]
    private tk2dTextMesh livesText;

    private int lives;

    #endregion

    #region Properties

    public int Lives
    {
        get { return lives; }
    }

    #endregion

    public void Init()
    {
        SetLives(MaxLives);
    }

    /// <summary>
    /// Gives lives back (a continue), then calls onFinished.
    /// </summary>
    public void Refill(int lives, LifebarDelegate onFinished)
    {
        SetLives(Math.Min(this.lives + lives, MaxLives));
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(WaitAndCall(RefillTime, () =>
            {
                if (onFinished != null)
                {
                    onFinished();
                }
            }));
        }
        else if (onFinished != null)
        {
            onFinished();
        }
    }

    /// <summary>
    /// Only a bar in use (shown, with lives left) loses lives.
    /// </summary>
    public void RemoveLife()
    {
        if (!gameObject.activeSelf || lives <= 0)
        {
            return;
        }
        SetLives(lives - 1);
        if (lives == 0 && OnLivesLost != null)
        {
            OnLivesLost(this);
        }
    }

    public void Grow()
    {
        transform.localScale = Vector3.one * GrowScale;
    }

    /// <summary>
    /// Pays every life left, one after another, then calls onFinished.
    /// </summary>
    public void ShowNoWasteBonus(LifebarDelegate onFinished)
    {
        StartCoroutine(AnimNoWasteBonus(onFinished));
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

    private void SetLives(int value)
    {
        lives = value;
        livesText.text = lives.ToString();
    }

    private IEnumerator AnimNoWasteBonus(LifebarDelegate onFinished)
    {
        int count = lives;
        for (int i = 0; i < count; i++)
        {
            yield return new WaitForSeconds(BonusTime);
            if (OnBonus != null)
            {
                OnBonus(this, BonusPerLife);
            }
        }
        transform.localScale = Vector3.one;
        if (onFinished != null)
        {
            onFinished();
        }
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

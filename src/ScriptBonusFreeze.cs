using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The freeze bonus: while active (for a while after it is switched on) the game runs slower.
/// </summary>
public class ScriptBonusFreeze : MonoBehaviour
{
    #region Fields

    private const float FreezeTimeScale = 0.5f;

    public event Action<object> OnFinish;

    /// <summary>
    /// Seconds of game time the bonus lasts.
    /// </summary>
    [SerializeField]
    private float duration = 4f;

    #endregion

    #region Properties

    /// <summary>
    /// The time scale the game runs at: slower while the bonus is active, else normal.
    /// </summary>
    public float TimeScale
    {
        get { return gameObject.activeSelf ? FreezeTimeScale : 1f; }
    }

    #endregion

    private void OnEnable()
    {
        StartCoroutine(WaitAndFinish());
    }

    /// <summary>
    /// Ends a running bonus; does nothing when none runs.
    /// </summary>
    public void Finish()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        gameObject.SetActive(false);
        if (OnFinish != null)
        {
            OnFinish(this);
        }
    }

    private IEnumerator WaitAndFinish()
    {
        yield return new WaitForSeconds(duration);
        Finish();
    }
}

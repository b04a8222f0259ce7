using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A timed bonus effect: it runs while its object is active, for its duration of game time, and
/// Finish ends it (early or on time), raising OnFinish once.
/// </summary>
public class ScriptBonusEffect : MonoBehaviour
{
    #region Fields

    public event Action<object> OnFinish;

    /// <summary>
    /// Seconds of game time the bonus lasts.
    /// </summary>
    [SerializeField]
    protected float duration = 6f;

    #endregion

    protected virtual void OnEnable()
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

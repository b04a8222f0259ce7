using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The freedom bonus: while active no bombs are thrown and the hazards rest.
/// </summary>
public class ScriptBonusFreedom : MonoBehaviour
{
    #region Fields

    public event Action<object> OnFinish;

    /// <summary>
    /// Seconds the bonus lasts.
    /// </summary>
    [SerializeField]
    private float duration = 6f;

    #endregion

    private void OnEnable()
    {
        StartCoroutine(WaitAndFinish());
    }

    public void Activate()
    {
        gameObject.SetActive(true);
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

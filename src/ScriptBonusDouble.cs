using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The double bonus: while active, the points scored are also collected here; when it finishes
/// the level adds them to the score a second time.
/// </summary>
public class ScriptBonusDouble : MonoBehaviour
{
    #region Fields

    public event Action<object> OnFinish;

    /// <summary>
    /// Seconds the bonus lasts.
    /// </summary>
    [SerializeField]
    private float duration = 6f;

    #endregion

    #region Properties

    public int Score { get; set; }

    #endregion

    private void OnEnable()
    {
        Score = 0;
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

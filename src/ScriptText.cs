using UnityEngine;
using System;
using System.Collections;
using SmartLocalization;

/// <summary>
/// A big text in the middle of the screen ("Go!", "Level completed", fail texts). It grows in,
/// reports On once fully shown, stays a moment, then shrinks away and destroys itself, so callers
/// can wait for it to become null.
/// </summary>
public class ScriptText : MonoBehaviour
{
    public enum State
    {
        Appearing,
        On,
        Disappearing
    }

    private const float APPEAR_TIME = 0.5f;
    private const float HOLD_TIME = 0.7f;
    private const float DISAPPEAR_TIME = 0.3f;

    #region Inspector

    [SerializeField]
    private EasyFontTextMesh textMesh;

    /// <summary>
    /// Shown when no text is set from code before Start (the "Go!" prefab sets none).
    /// </summary>
    [SerializeField]
    private string localizedKey = "Game.Go";

    #endregion Inspector

    public event Action<ScriptText> OnStateChanged;

    private State currentState = State.Appearing;
    private bool isTextSet = false;

    #region Properties

    public State CurrentState
    {
        get
        {
            return currentState;
        }
        private set
        {
            currentState = value;
            if (OnStateChanged != null)
            {
                OnStateChanged(this);
            }
        }
    }

    public string Text
    {
        get
        {
            return textMesh.Text;
        }
        set
        {
            isTextSet = true;
            textMesh.Text = (value == null) ? string.Empty : value;
        }
    }

    public string LocalizedKey
    {
        set
        {
            localizedKey = value;
            Text = LanguageManager.Instance.GetTextValue(value);
        }
    }

    #endregion Properties

    void Start()
    {
        if (!isTextSet && !string.IsNullOrEmpty(localizedKey))
        {
            Text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
        StartCoroutine(Animate());
    }

    /// <summary>
    /// Runs on scaled time, so the text waits while the game is paused.
    /// </summary>
    private IEnumerator Animate()
    {
        float t = 0;
        while (t < 1)
        {
            transform.localScale = myTween.easeOutBack(Vector3.zero, Vector3.one, t);
            yield return null;
            t += Time.deltaTime / APPEAR_TIME;
        }
        transform.localScale = Vector3.one;
        CurrentState = State.On;

        yield return new WaitForSeconds(HOLD_TIME);

        CurrentState = State.Disappearing;
        t = 0;
        while (t < 1)
        {
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, t);
            textMesh.FontColorAlpha = 1 - t;
            yield return null;
            t += Time.deltaTime / DISAPPEAR_TIME;
        }
        Destroy(gameObject);
    }
}

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The score bar: the level's score, the score of the bonus parts, and the target whose reaching
/// is reported once through OnTargetCompleted (levels without a target leave it at 0).
/// </summary>
public class ScriptScorebar : MonoBehaviour
{
    #region Fields

    private const float ShowTime = 0.5f;
    private const float FinalAnimTime = 0.5f;
    private const float FinalAnimScale = 1.3f;

    public static int ScorePerItem = 10;

    public event Action<ScriptScorebar> OnTargetCompleted;

    [SerializeField]
    private tk2dTextMesh scoreText;
    [SerializeField]
    private tk2dTextMesh topScoreText;
    /// <summary>
    /// The star the tutorial's stars fly to.
    /// </summary>
    [SerializeField]
    private tk2dSprite targetSprite;
    [SerializeField]
    private ParticleSystem starAnim;

    private int score;
    private int target;
    private bool isTargetCompleted;

    #endregion

    #region Properties

    public int Score
    {
        get { return score; }
        set
        {
            score = value;
            scoreText.text = score.ToString();
            if (target > 0 && score >= target && !isTargetCompleted)
            {
                isTargetCompleted = true;
                if (OnTargetCompleted != null)
                {
                    OnTargetCompleted(this);
                }
            }
        }
    }

    public int BonusScore { get; set; }

    public int Target
    {
        set
        {
            target = value;
            isTargetCompleted = false;
        }
    }

    public bool EnableStarAnim
    {
        set { starAnim.enableEmission = value; }
    }

    public Vector3 TargetSpritePosition
    {
        get { return targetSprite.transform.position; }
    }

    #endregion

    /// <summary>
    /// Starts the bar with a score and the best score to beat on this level.
    /// </summary>
    public void Init(int topPlayerScore, int score)
    {
        topScoreText.text = topPlayerScore.ToString();
        BonusScore = 0;
        Score = score;
        starAnim.enableEmission = false;
    }

    public void Show(Action onFinished)
    {
        gameObject.SetActive(true);
        StartCoroutine(AnimScale(ShowTime, 0f, 1f, onFinished));
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The bar pulses once when the level is completed.
    /// </summary>
    public void StartFinalAnim()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(AnimScale(FinalAnimTime, FinalAnimScale, 1f, null));
        }
    }

    private IEnumerator AnimScale(float time, float from, float to, Action onFinished)
    {
        float t = 0;
        while (t < 1)
        {
            transform.localScale = Vector3.one * Mathf.Lerp(from, to, t);
            yield return null;
            t += Time.deltaTime / time;
        }
        transform.localScale = Vector3.one * to;
        if (onFinished != null)
        {
            onFinished();
        }
    }
}

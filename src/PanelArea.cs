using UnityEngine;
using System.Collections;

/// <summary>
/// Gold and lives panel shown over the result dialogs. It follows PlayerData: a change of gold
/// is counted up or down on the panel (the coin animation), and AnimationEnded is set once the
/// shown gold has caught up.
/// </summary>
public class PanelArea : MonoBehaviour
{
    private const float SLIDE_TIME = 0.3f;
    private const float COUNT_TIME = 0.8f;

    #region Inspector

    [SerializeField]
    private EasyFontTextMesh goldText;

    [SerializeField]
    private EasyFontTextMesh livesText;

    #endregion Inspector

    private int shownGold;
    private bool isCounting = false;

    public static bool AnimationEnded { get; set; }

    public void ShowPanel()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        isCounting = false;
        shownGold = PlayerData.gold;
        goldText.Text = shownGold.ToString();
        livesText.Text = PlayerData.Lives.ToString();
        StartCoroutine(myTween.AnimScale(transform, Vector3.one, SLIDE_TIME, false));
    }

    public void HidePanel()
    {
        if (gameObject.activeInHierarchy)
        {
            StopAllCoroutines();
            isCounting = false;
            StartCoroutine(myTween.AnimScale(transform, Vector3.zero, SLIDE_TIME, true));
        }
    }

    void Update()
    {
        livesText.Text = PlayerData.Lives.ToString();
        if (!isCounting && shownGold != PlayerData.gold)
        {
            StartCoroutine(AnimGold());
        }
    }

    /// <summary>
    /// Real time, so the count also runs while the game's time is stopped.
    /// </summary>
    private IEnumerator AnimGold()
    {
        isCounting = true;
        int from = shownGold;
        int to = PlayerData.gold;
        float startTime = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
            goldText.Text = Mathf.RoundToInt(Mathf.Lerp(from, to, t)).ToString();
            yield return null;
            t = (Time.realtimeSinceStartup - startTime) / COUNT_TIME;
        }
        shownGold = to;
        goldText.Text = shownGold.ToString();
        isCounting = false;

        if (shownGold == PlayerData.gold)
        {
            AnimationEnded = true;
        }
    }
}

using UnityEngine;
using System.Collections;
using SmartLocalization;

/// <summary>
/// Chain-bonus popup: the chain level's name and its bonus score. Floats up, fades and destroys
/// itself.
/// </summary>
public class ScriptChainText : MonoBehaviour
{
    private const float LIFE_TIME = 1.2f;
    private const float RISE = 120f;

    #region Inspector

    [SerializeField]
    private EasyFontTextMesh text;

    [SerializeField]
    private EasyFontTextMesh scoreText;

    #endregion Inspector

    #region Properties

    public string LocalizedKey
    {
        set
        {
            text.Text = LanguageManager.Instance.GetTextValue(value);
        }
    }

    public int scoreBonus
    {
        set
        {
            scoreText.Text = "+" + value.ToString();
        }
    }

    #endregion Properties

    void Start()
    {
        StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        Vector3 startPosition = transform.localPosition;
        float t = 0;
        while (t < 1)
        {
            // Grows in during the first third, then only rises and fades.
            transform.localScale = myTween.easeOutBack(Vector3.zero, Vector3.one, (t * 3 > 1) ? 1 : t * 3);
            transform.localPosition = startPosition + Vector3.up * RISE * t;
            text.FontColorAlpha = 1 - t * t;
            scoreText.FontColorAlpha = 1 - t * t;
            yield return null;
            t += Time.deltaTime / LIFE_TIME;
        }
        Destroy(gameObject);
    }
}

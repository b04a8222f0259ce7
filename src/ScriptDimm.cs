using UnityEngine;
using System.Collections;

/// <summary>
/// A black sprite over the whole screen that fades in to the given alpha to dim the scene behind
/// a dialog.
/// </summary>
public class ScriptDimm : MonoBehaviour
{
    #region Inspector

    [SerializeField] private tk2dSprite sprite;

    #endregion Inspector

    private float alpha = 0f;

    public void Show(float alpha)
    {
        float startAlpha = this.alpha;
        this.alpha = alpha;
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(AnimFade(startAlpha, alpha));
    }

    private IEnumerator AnimFade(float startAlpha, float finalAlpha)
    {
        // At 2 per second the fade takes 0.5 s.
        for (float t = 0f; t < 1f; t += 2f * Time.deltaTime)
        {
            SetSpriteAlpha(Mathf.Lerp(startAlpha, finalAlpha, t));
            yield return null;
        }
        SetSpriteAlpha(finalAlpha);
    }

    private void SetSpriteAlpha(float a)
    {
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, a);
    }
}

/*
 * Shows a reward line with a localized label and a coin value. It animates the line in with a
 * shrink and fade, then calls back to the caller. Reset hides the coin group, and Show brings it
 * back through AnimShow.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization.Editor;

public class LevelRewardItem : MonoBehaviour 
{
    public delegate void FinishDelegate(LevelRewardItem sender);
    
    #region Inspector

    [SerializeField]
    private LocalizedTextMesh rewardText;

    [SerializeField]
    private EasyFontTextMesh rewardValueText;

    [SerializeField]
    private tk2dSprite cointsSprite;

    #endregion Inspector

    private int rewardValue;

    #region Properties

    public string RewardTextKey
    {
        set
        {
            rewardText.LocalizedKey = value;
        }
    }
    public int RewardValue
    {
        get
        {
            return this.rewardValue;
        }
        set 
        {
            rewardValue = value;
            rewardValueText.Text = value.ToString();
        }
    }

    #endregion Properties

    public void Reset()
    {
        this.cointsSprite.transform.parent.gameObject.SetActive(false);
    }

	public void Show(bool skipAnimation, FinishDelegate callback)
	{
        StartCoroutine(AnimShow(skipAnimation, callback));
	}

	private IEnumerator AnimShow(bool skipAnimation, FinishDelegate callback)
	{
        this.cointsSprite.transform.parent.gameObject.SetActive(true);

        float t = 0;
        // t grows by 3 per second, so the fade and the shrink from 3x to normal scale last about a
        // third of a second. With skipAnimation the loop never runs.
        while (t < 1 && !skipAnimation)
        {
            float alpha = Mathf.Lerp(0, 1, t);
            this.cointsSprite.transform.parent.localScale = Vector3.Lerp(Vector3.one * 3, Vector3.one, t);
            this.cointsSprite.color = new Color(this.cointsSprite.color.r, this.cointsSprite.color.g, this.cointsSprite.color.b, alpha);
            this.rewardValueText.FontColorAlpha = alpha;
            this.rewardText.SetAlpha(alpha);

            yield return null;
            t += 3 * Time.deltaTime;
        }

        // The final values are set after the loop because t rarely lands exactly on 1. This way
        // the item ends fully opaque at scale 1 before the callback fires, animated or not.
        this.cointsSprite.transform.parent.localScale = Vector3.one;
        this.cointsSprite.color = new Color(this.cointsSprite.color.r, this.cointsSprite.color.g, this.cointsSprite.color.b, 1);
        this.rewardValueText.FontColorAlpha = 1;
        this.rewardText.SetAlpha(1);

        if (callback != null)
        {
            callback(this);
        }
	}

    void Update()
    {

    }
}

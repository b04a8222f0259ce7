/*
 * Shows a text popup that sizes its background to the text and slides in from startPosition with
 * an ease-out-back tween. If TimeToHide is above zero, it slides back out after that many seconds
 * and deactivates. Text must be set before ShowDialog, because the setter computes the slide-on
 * position.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization.Editor;

public class PopupDialog : MonoBehaviour 
{
    [SerializeField]
    private tk2dSlicedSprite bgLeft;

    [SerializeField]
    private tk2dSlicedSprite bgRight;

    [SerializeField]
    private LocalizedTextMesh localizedTextMesh;

	private Vector3 slideOnPosition;
	private Vector3 startPosition;

    #region Properties

    public int TimeToHide { get; set; }

    public string Text
    {
        set
        {
            localizedTextMesh.ChangeText(value);
            Bounds bounds = localizedTextMesh.GetEstimatedMeshBoundsForString(value);
		
			// Width is the text's half-width plus 20 and height is its full height plus 40. The
			// popup comes to rest at the text height plus 20.
			Vector3 dimensions = new Vector3(bounds.extents.x + 20, bounds.size.y + 40);
			bgLeft.dimensions = dimensions;
			bgRight.dimensions = dimensions;
            slideOnPosition = new Vector3(0, bounds.size.y + 20, transform.localPosition.z);
        }
    }

    #endregion Properties

	public void ShowDialog()
	{
		this.gameObject.SetActive(true);
		StartCoroutine(AnimSlideOn());
	}

    protected IEnumerator AnimSlideOn()
    {
        // Progress is measured in real time, so the slide runs even when the time scale is zero
        // and lasts 1 / SPEED_DIALOG_ON seconds.
        float st = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
			this.transform.localPosition = myTween.easeOutBack(startPosition, slideOnPosition, t);

            yield return null;
            t = DefsAnimation.SPEED_DIALOG_ON * (Time.realtimeSinceStartup - st);
        }

		// The end position is snapped because t can overshoot 1 on the last frame.
		this.transform.localPosition = slideOnPosition;

        if (this.TimeToHide > 0)
        {
            StartCoroutine(WaitForAutohide());
        }
    }

    public void CloseDialog()
    {
        StartCoroutine(AnimSlideOff());
    }

    private IEnumerator WaitForAutohide()
    {
        // WaitForSeconds follows scaled time, unlike the slides, so a zero time scale keeps the
        // popup open.
        yield return new WaitForSeconds(this.TimeToHide);

        this.CloseDialog();
    }

	private IEnumerator AnimSlideOff()
	{
        float st = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
            this.transform.localPosition = myTween.easeInBack(slideOnPosition, startPosition, t);
            
            yield return null;
            t = DefsAnimation.SPEED_DIALOG_OFF * (Time.realtimeSinceStartup - st);
        }
		
		// Snaps to the start position before deactivating, so the next ShowDialog slides from the
		// same place.
		this.transform.localPosition = startPosition;
		this.gameObject.SetActive(false);
	}
}

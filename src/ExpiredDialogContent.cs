/*
 * Writes one expired-dialog variant's objective text into its text mesh; the value can only be
 * set.
 */
using UnityEngine;

public class ExpiredDialogContent : MonoBehaviour {

	[SerializeField]
	private EasyFontTextMesh targetValue;
	
	// Properties //////////////////////////////////////////////////////////////

	public string TargetValue {
		set {
			targetValue.Text = value;
		}
	}
}

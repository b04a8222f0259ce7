using UnityEngine;

public class GooglePlayErrorDialog : Dialog 
{
	// Use this for initialization
	void Start () 
	{
		// Starts hidden. It is shown later through the Dialog base.
		this.gameObject.SetActive(false);
	}

}

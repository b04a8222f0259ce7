/*
 * Animates a dialog's listed items into view each time it is enabled. Awake collects each item's
 * tk2dUITweenItem and GlowScript components. Every enable starts one coroutine per item: it
 * disables those components, sets the scale to zero, waits the item's own delay, and grows the
 * item with an overshooting ease. After that the components are enabled again. Disabling collapses
 * every item and switches the components off, so the next enable starts hidden.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ScriptScaleDialogItems : MonoBehaviour {
	[SerializeField] ScaleDialogItem[] dialogItems;
	
	void Awake()
	{
		for (int i = 0; i < dialogItems.Length; i++)
		{
			if(dialogItems[i].GetGameObject.GetComponent<tk2dUITweenItem>() != null)
			{
				dialogItems[i].script.Add(dialogItems[i].GetGameObject.GetComponent<tk2dUITweenItem>());
			}
			if(dialogItems[i].GetGameObject.GetComponent<GlowScript>() != null)
			{
				dialogItems[i].script.Add(dialogItems[i].GetGameObject.GetComponent<GlowScript>());
			}			
		}
	}

	private void OnEnable()
	{
		ShowItems();
	}
	
	private void OnDisable()
	{
		ResetScale();
	}
	
	private void ResetScale(){
		for (int i = 0; i < dialogItems.Length; i++)
		{
			dialogItems[i].GetGameObject.transform.localScale =  new Vector3(0f, 0f, 1f);
			// These components stay off until the show animation finishes.
			for (int j = 0; j < dialogItems[i].script.Count; j++){
				dialogItems[i].script[j].enabled = false;
			}
		}		
	}

	private void ShowItems()
	{
		for (int i = 0; i < dialogItems.Length; i++)
		{
			StartCoroutine(AnimItem(dialogItems[i], dialogItems[i].GetTime));
		}		
	}
	
	IEnumerator AnimItem(ScaleDialogItem item, float time)
	{
		for (int i = 0; i < item.script.Count; i++){
			item.script[i].enabled = false;
		}
		yield return null;
		item.GetGameObject.transform.localScale =  new Vector3(0f, 0f, 1f);
		yield return new WaitForSeconds(time);			
		float t = 0f;
		
		while(t < 1f){
			item.GetGameObject.transform.localScale = myTween.easeOutBack(new Vector3(0f, 0f, 1f), new Vector3(1f, 1f, 1f), t);
			yield return null;
			// The growth takes about 1/SPEED_DIALOG_ITEM_SCALE seconds.
			t += DefsAnimation.SPEED_DIALOG_ITEM_SCALE*Time.deltaTime;
		}

		// The loop leaves t below 1 on its last frame, so the exact full scale is set here before
		// the components are enabled again.
		item.GetGameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		for (int i = 0; i < item.script.Count; i++){
			item.script[i].enabled = true;
		}
	}
		
}

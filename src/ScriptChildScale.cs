/*
 * Each time the object is enabled, every child pops in. A frame later its scale is set to zero;
 * after 0.15 seconds it springs from half to full size over about 0.67 seconds (1/1.5).
 */
using UnityEngine;
using System.Collections;

public class ScriptChildScale : MonoBehaviour
{	
	private void OnEnable()
	{
		ShowItems();
	}
	
	private void ShowItems()
	{	
		for(int i = 0; i < transform.childCount; i++)
		{
			StartCoroutine(AnimItem(transform.GetChild(i).gameObject, 0.15f));	
		}		
	}
	
	private IEnumerator AnimItem(GameObject item, float time)
	{
		if(item != null){			
			yield return null;
			item.transform.localScale = Vector3.zero;			
			yield return new WaitForSeconds(time);				
			float t = 0f;		
			
			while(t < 1f){		
				item.transform.localScale = myTween.easeSpring(new Vector3(0.5f, 0.5f, 1f), new Vector3(1f, 1f, 1f), t);
				yield return null;
				t+=1.5f*Time.deltaTime;
			}
			// The loop exits with t below 1 on its last frame, so the scale is snapped to exactly
			// full size.
			item.transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}	
}

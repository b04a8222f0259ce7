/*
 * Rotates the object by the rotate vector every frame, with no end, in cycles lasting about
 * 1/speed seconds.
 */
using UnityEngine;
using System.Collections;


public class RotateScript : MonoBehaviour
{
	public bool left;
	public float speed;
	public Vector3 rotate;

	void Start ()
	{		
		StartCoroutine(Rotate(left));	
	}

	void Update(){
	}

	IEnumerator Rotate(bool left){
		float t = 0f;

		while(t < 1f){
			transform.Rotate(rotate);
			yield return null;
			t+=speed*Time.deltaTime;
		}	
		
		// Each finished cycle starts a fresh coroutine, so the spin goes on while the object
		// lives.
		StartCoroutine(Rotate(left));	
		yield return null;
	}
}

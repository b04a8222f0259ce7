/*
 * Spins the object every physics step by rotate, in degrees per second.
 */
using UnityEngine;

public class ScriptClouds : MonoBehaviour {
	public Vector3 rotate;
	
	void FixedUpdate () {
		transform.Rotate(rotate * Time.fixedDeltaTime);
	}
}

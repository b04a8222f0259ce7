/*
 * For each child waypoint, destroys the first child of every star under its PointActive/Stars
 * branch and then hides that star.
 */
using UnityEngine;

public class WayPointSetAttribs : MonoBehaviour {

	public int Offset;
	GameObject Stars;

	bool _active = true;
	bool Active = true;

	// Update is called once per frame
	void Update () {

	}

	void Activate(){
		Debug.Log("Activate");
		for(int i = 0; i < transform.childCount; i ++){
			Debug.Log("Waypoint" + (i+1));
			Stars = transform.GetChild(i).FindChild("PointActive").FindChild("Stars").gameObject;
			for(int a = 0; a < Stars.transform.childCount; a ++){
				// Each star must have at least one child, or GetChild(0) throws.
				GameObject.DestroyImmediate(Stars.transform.GetChild(a).GetChild(0).gameObject);
				Stars.transform.GetChild(a).gameObject.SetActive (false);
			}
		}

	}
}

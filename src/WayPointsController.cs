/*
 * Maps level numbers to waypoints by child order, level 1 at child 0.
 */
using UnityEngine;

public class WayPointsController : MonoBehaviour {
	
	public const int LAST_LEVEL = 72;
	
	public WayPointAttribs GetWayPoint( int level ) {
		int index = level - 1;
			
		// Past the end it steps back one: with 72 children, level 73 returns child 71.
		if(index < transform.childCount)
			return transform.GetChild(index).GetComponent<WayPointAttribs>();
		return transform.GetChild(index - 1).GetComponent<WayPointAttribs>();
	}
	
	public int GetTotalLevel() {
		return transform.childCount;
	}
}

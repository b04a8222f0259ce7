/*
 * Holds one dialog entry set in the Inspector: a game object and the delay before it scales in.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
class ScaleDialogItem{
	[SerializeField] private GameObject gameObject;
	/// <summary>
	/// ScriptScaleDialogItems fills this in Awake with the components to toggle.
	/// </summary>
	[HideInInspector] public List<MonoBehaviour> script = new List<MonoBehaviour>();
	[SerializeField] private float time;

	public float GetTime{get{return time;}}
	public GameObject GetGameObject{get{return gameObject;}}
}

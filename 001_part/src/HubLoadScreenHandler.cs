/*
 * Spawns one inventorPrefab instance at start and places it under inventorParent at unit scale, at
 * the parent's origin.
 */
using UnityEngine;

public class HubLoadScreenHandler : MonoBehaviour {

	public GameObject inventorPrefab;
	public Transform inventorParent;

	// Use this for initialization
	void Start () {
		GameObject inventor = Instantiate(inventorPrefab) as GameObject;
		inventor.transform.parent = inventorParent;
		inventor.transform.localScale = Vector3.one;
		inventor.transform.localPosition = Vector3.zero;
	}
}

using UnityEngine;

public class DeleteMeInTime : MonoBehaviour {
	public float duration;
	float startTime;
	// Use this for initialization
	void Start () {
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// Checked each frame, so the object is removed on the first frame at or after the
		// duration.
		if (Time.time-startTime >= duration){
			GameObject.Destroy(gameObject);
		}
	}
}

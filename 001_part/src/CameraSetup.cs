/*
 * Keeps a group of cameras at one shared localPosition. They are centred by offsetting half of the
 * first camera's tk2d scaled resolution, at depth -900. SetNewTarget and ResetCamera start lerp
 * coroutines that share the newTarget flag, so whichever starts last ends the other. The static
 * RumbleScreen runs a shake on the current instance that jitters the cameras around the position
 * held when the shake began, then restores it. Outside the title screen, Awake also looks up the
 * hero and the map by tag.
 */
using UnityEngine;
using System.Collections;

public class CameraSetup : MonoBehaviour {

	
	public bool isTitle; 
	public GameObject[] cameras;
	
	private Vector3 centeredPosition;
	
	private bool newTarget;
	private Vector3 recentPosition;
	
	public float moveSpeed;
	
	private HeroInstance hero;
	
	private Transform heroTrans;
	
	private MapRenderer mapRenderer;
	
	private Vector3 posOffset = new Vector3(0, 0, 0); 
	
	private bool alreadyShaking;
	
	float duration = 0.1f;				// how long we should shake for
	float magnitude = 3;					// amplitude of the shake
	
	/// <summary>
	/// Each Awake sets this, so the last instance to wake serves the static methods. RumbleScreen
	/// checks it for null; setResolution does not.
	/// </summary>
	private static CameraSetup instance;
	
	private Vector3 offSetPos;

	// Use this for initialization
	
	void Awake() {
		instance = this;
		// Centred as it wakes, so a shake that starts before the first frame (the hero hurt on
		// his start tile) puts back the centred position.
		moveSpeed = 1;
		
		tk2dCamera camera  = cameras[0].GetComponent<tk2dCamera>();
		
		// Example: a scaled resolution of 1280 by 720 gives (-640, -360, -900).
		centeredPosition = new Vector3(-camera.ScaledResolution.x/2f, 
									   -camera.ScaledResolution.y/2f,
									   -900);
		
		CamerasPosition(centeredPosition);
		
		offSetPos = new Vector3(-camera.ScaledResolution.x/2f, 
									   -camera.ScaledResolution.y/2f,
									   -900);
		
		if(isTitle) {
			return;
		}
		heroTrans = transform.parent.transform;
		mapRenderer = GameObject.FindGameObjectWithTag("Map").GetComponent<MapRenderer>();
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
	}
	
	private void CamerasPosition(Vector3 newPos){
		for(int i=0; i<cameras.Length; i++){
			cameras[i].transform.localPosition = newPos;
		}
	}
	
	private void CamerasWorldPosition(Vector3 newPos){
		for(int i=0; i<cameras.Length; i++){
			cameras[i].transform.position = newPos;
		}
	}
	
	public static void setResolution(int width, int height){
		
		foreach(GameObject camera in instance.cameras){
			// Keeps each camera's z. centeredPosition is not changed, so MoveToCenter still
			// returns to the value set in Awake.
			camera.transform.localPosition = new Vector3(width * -0.5f, height * -0.5f, camera.transform.localPosition.z);
		}
		
	}

	public static void RumbleScreen(int factor) {
		if (instance != null) {
			instance.rumblescreen(factor);
		}
	}
	
	public void rumblescreen(int factor) {
		// Shakes do not stack; a request made during a shake is dropped.
		if(alreadyShaking) {
			return;
		}
		
		// A factor other than 0, 1 or 2 reuses the previous duration and magnitude.
		switch(factor)
		{
		case 0: duration = .1f; magnitude = 1; break;
		case 1: duration = .5f; magnitude = 3; break;
		case 2: duration = 1.2f; magnitude = 7; break;
		}
		
		StartCoroutine(Shake());
	}
	
	public void SetNewTarget(Vector4 newPosition){
		moveSpeed = newPosition.w;
		SetNewTarget(new Vector3(newPosition.x, newPosition.y, newPosition.z));
	}
	
	public void SetNewTarget(Vector3 newPosition){
		newTarget = true;
		Debug.Log("NEW TARGET");
		// Targets are relative to the centre: (100, 50, 0) with a centre of (-640, -360, -900)
		// gives (-540, -310, -900).
		posOffset = newPosition + centeredPosition;
		// MoveToTarget lerps toward the posOffset field rather than its argument, so a later call
		// retargets a move that is already running.
		StartCoroutine("MoveToTarget", posOffset);
	}
	
	public void ResetCamera(){
		moveSpeed = 1;
		newTarget = false;
		StartCoroutine("MoveToCenter");
	}
	
	private IEnumerator MoveToTarget(Vector3 newPosition){
		float t = Time.time;
		// moveSpeed is the move's length in seconds. At 0 the loop is skipped and the cameras jump
		// straight to the target.
		float duration = moveSpeed;
		
		recentPosition = cameras[0].transform.localPosition;
		
		while (Time.time-t < duration){
			// ResetCamera clears newTarget, which ends this move so it cannot undo the reset.
			if(!newTarget) yield break;
			for(int i=0; i<cameras.Length; i++){
				cameras[i].transform.localPosition = Vector3.Lerp (recentPosition, posOffset, (Time.time-t)/duration);
			}
			yield return null;
		}
		
		for(int i=0; i<cameras.Length; i++){
			cameras[i].transform.localPosition = posOffset;
		}
	}
	
	private IEnumerator MoveToCenter(){
		float t = Time.time;
		Vector3 startPosition = cameras[0].transform.localPosition;
		float duration = .3f;
				
		while (Time.time-t < duration){
			if(newTarget) yield break;
			for(int i=0; i<cameras.Length; i++){
				cameras[i].transform.localPosition = Vector3.Lerp (startPosition, centeredPosition, (Time.time-t)/duration);
			}
			yield return null;
		}
		
		for(int i=0; i<cameras.Length; i++){
			cameras[i].transform.localPosition = centeredPosition;
		}
		
		newTarget = false;
	}
	
	private IEnumerator Shake() {
		float elapsed = 0.0f;
		
		Vector3 originalCamPos = cameras[0].transform.localPosition;

		alreadyShaking = true;
		
		while (elapsed < duration){
			
			elapsed += Time.deltaTime;          
			
			float percentComplete = elapsed / duration;         
			// damper stays 1 for the first 75% of the shake, then falls to 0. At 90% it is 1 -
			// (3.6 - 3) = 0.4.
			float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
			
			// map value to [-1, 1]
			float x = Random.value * 2.0f - 1.0f;
			float y = Random.value * 2.0f - 1.0f;
			x *= magnitude * damper;
			y *= magnitude * damper;
			
			CamerasPosition(new Vector3(x, y, 0) + originalCamPos);
			
			yield return null;
		}
		
		CamerasPosition(originalCamPos);
		alreadyShaking = false;
	}

}

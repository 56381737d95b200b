using UnityEngine;

/// <summary>
/// Opens the cheat menu after the object is pressed and the left mouse button is held for more than
/// one second.
/// </summary>
public class CheatMenuActivator : MonoBehaviour {
	
	private bool isPressed;
	private CheatManager cheatManager;
	private float t;
	
	// Use this for initialization
	void Start () {
		cheatManager = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().CheatManager;
	}
	
	//need to detect hold input
	void OnPress(bool pressed) {
		isPressed = pressed;
	}
	
	// Update is called once per frame
	void Update () {
		// Time only accumulates while the button stays down; releasing early keeps the partial
		// total until OnSelect resets it.
		if(isPressed && Input.GetMouseButton(0)) {
			t += Time.deltaTime;
		}
		
		if(t > 1.0f) {
			cheatManager.enabled = true;
			t = 0.0f;
			isPressed = false;
		}
	}
	
	void OnSelect() {
		t = 0.0f;
		isPressed = false;
	}
}

/*
 * Plays the named audio event on the audio manager's object on click.
 */
using UnityEngine;

public class UIWWiseSFX : MonoBehaviour {
	public string sfxName = "Play_Beep2";

	void OnClick(){
		AudioManager.TriggerEvent(sfxName,AudioManager.instance.gameObject);
		
	}
}

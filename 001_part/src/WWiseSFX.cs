/*
 * Posts the sfxName event through AudioManager each time this component is enabled.
 */
using UnityEngine;

public class WWiseSFX : MonoBehaviour 
{
	public string sfxName;

	void OnEnable()
	{
		AudioManager.TriggerEvent(sfxName, gameObject);
	}
}

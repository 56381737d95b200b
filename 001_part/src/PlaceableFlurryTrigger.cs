/*
 * Keeps an event name and a flag that makes OnInteract return at once.
 */
using UnityEngine;

public class PlaceableFlurryTrigger : MonoBehaviour
{
	public string TriggerEventName;
	private bool eventAlreadyTriggered;
	
	public void OnInteract(GameObject interactor)
	{
		if(eventAlreadyTriggered){
			return;
		}
		
			
	}
	
}

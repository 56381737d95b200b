/*
 * When a hero interacts, plays a cabinet sound, opens the HUB survival kit panel, stops the hero's
 * movement and, if a tutorial manager exists, shows the survival kit tutorial.
 */
using UnityEngine;

public class SurvivalKitSpawner : MonoBehaviour
{	
	public void OnInteract(GameObject interactor)
	{
		if(interactor.tag == "Hero")
		{
			AudioManager.TriggerEvent("Play_ItemCabinet", AudioManager.instance.gameObject);
			GameObject.Find("HUB Survival Kit Panel").SendMessage("ShowWindow", SendMessageOptions.DontRequireReceiver);
			GameObject.FindGameObjectWithTag("Hero").GetComponent<MovingObject>().ClearPath();
			GameObject.FindGameObjectWithTag("Hero").GetComponent<MovingObject>().Stop();
			if(TutorialManagerLogic.instance != null)
			{
				TutorialManagerLogic.ShowTutorialMessage("HUBLevel_SurvivalKit");
			}
		}
	}
}

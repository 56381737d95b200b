/*
 * When a hero interacts, plays a sound, asks the scene loader to open the pet clone UI and halts
 * the hero by clearing its path and stopping it.
 */
using UnityEngine;

public class PetVatSpawner : MonoBehaviour
{
	private tk2dSprite sprite;
	
	public void OnInteract(GameObject interactor)
	{
		if(interactor.tag == "Hero")
		{
   			AudioManager.TriggerEvent("Play_ItemCompCrystal", AudioManager.instance.gameObject);
			GameObject.FindGameObjectWithTag("SceneLoader").SendMessage("ActivatePetCloneUI", SendMessageOptions.DontRequireReceiver);
			GameObject.FindGameObjectWithTag("Hero").GetComponent<MovingObject>().ClearPath();
			GameObject.FindGameObjectWithTag("Hero").GetComponent<MovingObject>().Stop();
		}
	}
}

/*
 * Handles interaction with the clone vats. When a tutorial manager exists, it first shows the
 * clone-vats tutorial message and waits in a coroutine until the hero's turn is unlocked.
 * Otherwise it goes straight on. Showing the vats plays a sound, asks the scene loader to open the
 * clone UI, and clears and stops the hero's movement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroSkinManager : MonoBehaviour
{
    public List<GameObject> skins;
    
    int index;
    SceneLoader sceneLoader;
    HeroAnimationManager heroAnim;

	void Start()
	{
		heroAnim = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroAnimationManager>();
		sceneLoader = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>();
	}

	void OnInteract()
	{
		if(TutorialManagerLogic.instance != null)
		{
			TutorialManagerLogic.ShowTutorialMessage("HUBLevel_CloneVats");
			StartCoroutine(WaitForIncMessageFinished());
		}
		else
		{
			ShowCloneVats();
		}
	}
	
	IEnumerator WaitForIncMessageFinished()
	{
		// Polled once per frame, finding the Hero again each time.
		while(GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().turnHandler.lockTurn)
		{
			yield return null;
		}
		ShowCloneVats();
	}
	
	void ShowCloneVats()
	{
		AudioManager.TriggerEvent("Play_ItemCompCrystal", AudioManager.instance.gameObject);
		// With DontRequireReceiver, nothing fails if no component on the scene loader handles
		// ActivateCloneUI.
		sceneLoader.SendMessage("ActivateCloneUI", SendMessageOptions.DontRequireReceiver);
		GameObject.FindGameObjectWithTag("Hero").GetComponent<MovingObject>().ClearPath();
		GameObject.FindGameObjectWithTag("Hero").GetComponent<MovingObject>().Stop();
	}
}

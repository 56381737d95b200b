/*
 * Listens to this object's bone animation user triggers and, on the StarburstSpawn tag, asks the
 * named HUB panel to start its burst animation.
 */
using UnityEngine;

public class CrystalFusionEvents : MonoBehaviour 
{
	SmoothMoves.BoneAnimation boneAnimation;
	
	// Use this for initialization
	void Start () 
	{
		boneAnimation = GetComponent<SmoothMoves.BoneAnimation>();
		boneAnimation.RegisterUserTriggerDelegate(StarBurstSpawn);	
	}
	
	public void StarBurstSpawn(SmoothMoves.UserTriggerEvent triggerEvent)
	{		
		if(triggerEvent.tag == "StarburstSpawn")
		{				
			GameObject.Find("HUB Inventor Panel").SendMessage("StartBurstAnimation", SendMessageOptions.DontRequireReceiver);
		}
	}
}

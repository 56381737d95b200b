/*
 * Ends an effect animation when its bone animation fires one of four end tags. It then messages an
 * optional target by function name and destroys or deactivates its object.
 */
using UnityEngine;

public class DeactivateFXOnEnd : MonoBehaviour 
{	
	SmoothMoves.BoneAnimation boneAnimation;
	
	public GameObject triggerEventTarget;
	public string functionName;
	
	public bool destroyOnEnd = false;
	
	// Use this for initialization
	void Start () 
	{
		boneAnimation = GetComponent<SmoothMoves.BoneAnimation>();
		boneAnimation.RegisterUserTriggerDelegate(EndAnimation);	
	}
	
	public void EndAnimation(SmoothMoves.UserTriggerEvent triggerEvent)
	{		
		if(triggerEvent.tag == "End" || triggerEvent.tag == "RadarEnd" || triggerEvent.tag == "StatUpEnd" || triggerEvent.tag == "ProtectEnd")
		{		
			if(triggerEventTarget != null)
			{
				// functionName is only used when a target is set; a receiver without that method
				// is ignored.
				triggerEventTarget.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
			}
			
			if(destroyOnEnd)
			{
				Destroy(gameObject);	
            }
            else
            {
			    // Deactivating keeps the object, so it can be enabled again later.
			    transform.gameObject.SetActive(false);
            }
		}
	}
}

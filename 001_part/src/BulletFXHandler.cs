/*
 * Moves a projectile visual in a straight line from its current position to a destination in about
 * a third of a second. Once it arrives, it spawns an optional impact effect, notifies the source
 * and destroys itself. Initialize must be called to start the flight.
 */
using UnityEngine;
using System.Collections;

public class BulletFXHandler : MonoBehaviour 
{
	public GameObject impactPrefab;
	
	public void Initialize(Vector3 destination, GameObject src)
	{		
		StartCoroutine(StartAnimation(destination, src));
	}

	public IEnumerator StartAnimation(Vector3 destination, GameObject src)
	{			
		Transform thisTransform = transform;
		
		Vector3 startPosition = thisTransform.position;
		
		// Vector3.Angle is unsigned (0 to 180), so the sign is flipped when the destination is
		// lower. The z rotation then points the sprite at the target.
		float angle = Vector3.Angle(Vector3.right, (destination-startPosition));
		
		if(startPosition.y > destination.y)
			angle *= -1;
		
		thisTransform.localEulerAngles = new Vector3(thisTransform.localEulerAngles.x, thisTransform.localEulerAngles.y, angle);
		
		float t = 0;
		
		while(t < 1.0f)
		{
			// Scaling by 3 makes t reach 1 after roughly a third of a second; Lerp clamps t, so
			// the last step lands on the destination.
			t += Time.deltaTime*3;
			
			thisTransform.position = Vector3.Lerp(startPosition, destination, t);
			
			yield return null;
		}
		
		if(impactPrefab != null)
		{
			GameObject impactInstance = (GameObject)GameObject.Instantiate(impactPrefab);
			
			impactInstance.transform.parent = transform.parent;
			impactInstance.transform.localPosition = transform.localPosition;
			impactInstance.transform.localScale = transform.localScale;
		}
		
		// Calling SendMessage on a null src throws, so a source object is required; it does not
		// have to handle the message.
		src.SendMessage("OnAnimationFinished", SendMessageOptions.DontRequireReceiver);
		
        Destroy(gameObject);
	}
}

/*
 * Destroys its object delayTime seconds after it starts, so impact effects remove themselves.
 */
using UnityEngine;
using System.Collections;

public class ImpactFXHandler : MonoBehaviour 
{
	public float delayTime = 0.5f;
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine("DestroyImpact");
	}

	IEnumerator DestroyImpact()
	{
		yield return new WaitForSeconds(delayTime);
		
		Destroy(gameObject);
	}
}

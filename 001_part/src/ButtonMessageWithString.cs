/*
 * On click, sends functionName with the string parameter to target, unless target is null or
 * functionName is empty.
 */
using UnityEngine;

public class ButtonMessageWithString : MonoBehaviour {
	
	public GameObject target;
	public string functionName;
	public string parameter;
	
	void OnClick () 
	{
		if(target != null && functionName != string.Empty)
		{
			target.SendMessage(functionName, parameter, SendMessageOptions.DontRequireReceiver);
		}
	}	
}

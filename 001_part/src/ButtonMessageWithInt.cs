using UnityEngine;

/// <summary>
/// A button that sends functionName with a whole-number parameter to its target when clicked, as
/// the storage tabs do with their tab number (ShowTab).
/// </summary>
public class ButtonMessageWithInt : MonoBehaviour {
	
	public GameObject target;
	public string functionName;
	public int parameter;
	
	void OnClick () 
	{
		// An unset function name does nothing; a receiver that lacks the method is ignored.
		if(target != null && functionName != string.Empty)
		{
			target.SendMessage(functionName, parameter, SendMessageOptions.DontRequireReceiver);
		}
	}	
}

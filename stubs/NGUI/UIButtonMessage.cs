// Stand-in for the NGUI 2.x UI library: UIButtonMessage, which sends a message to a target when
// its button is clicked.
using UnityEngine;

/// <summary>
/// On a click, sends functionName to target (this object when unset) with this button's
/// object as the argument; a target without that method is left alone.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	private void OnClick()
	{
		if (enabled)
		{
			Send();
		}
	}

	private void Send()
	{
		if (string.IsNullOrEmpty(functionName))
		{
			return;
		}
		GameObject receiver = (target != null) ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

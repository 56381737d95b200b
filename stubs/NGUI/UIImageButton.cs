// Stand-in for the NGUI 2.x UI library: UIImageButton, a button that swaps its sprite when it is
// turned off.
using UnityEngine;

/// <summary>
/// A button whose target sprite shows normalSprite, or disabledSprite while it is turned off.
/// Turning it off turns off its collider; a button with no collider keeps the state itself.
/// </summary>
public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite = "";
	public string disabledSprite = "";

	private bool mEnabled = true;

	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return col != null ? col.enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
			if (target != null)
			{
				target.spriteName = value ? normalSprite : disabledSprite;
			}
		}
	}
}

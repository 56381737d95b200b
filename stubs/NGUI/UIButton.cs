// Stand-in for the NGUI 2.x UI library: UIButton, a button that can be turned off.
using UnityEngine;

/// <summary>
/// A button. Turning it off turns off its collider, so clicks no longer reach it; a button with
/// no collider keeps the state itself.
/// </summary>
public class UIButton : UIButtonColor
{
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
		}
	}
}

// Stand-in for the NGUI 2.x UI library: NGUITools, helper functions (Destroy).
using UnityEngine;

/// <summary>
/// Helper functions of the UI library.
/// </summary>
public static class NGUITools
{
	/// <summary>
	/// Destroys obj at the end of the frame; a GameObject leaves its parent now, so the parent's
	/// children no longer include it.
	/// </summary>
	public static void Destroy(Object obj)
	{
		if (obj == null)
		{
			return;
		}
		GameObject go = obj as GameObject;
		if (go != null)
		{
			go.transform.parent = null;
		}
		Object.Destroy(obj);
	}
}

// Stand-in for the NGUI 2.x UI library: UIDraggablePanel, a clipped panel whose contents scroll.
using UnityEngine;

/// <summary>
/// Scrolls the contents of the UIPanel on this object: the object moves and the clipping area
/// moves back by the same amount, so the visible window stays put. scale says on which axes it
/// scrolls (0: not on that axis). There are no widget sizes here to measure the contents by, so
/// the starting scroll position is the one the panel had when it woke.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
	public Vector3 scale = Vector3.one;

	private Vector3 mStartPosition;

	private void Awake()
	{
		mStartPosition = transform.localPosition;
	}

	/// <summary>
	/// Scrolls back to the starting position.
	/// </summary>
	public void ResetPosition()
	{
		MoveRelative(mStartPosition - transform.localPosition);
	}

	/// <summary>
	/// Scrolls the contents by relative.
	/// </summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 clip = panel.clipRange;
			clip.x -= relative.x;
			clip.y -= relative.y;
			panel.clipRange = clip;
		}
	}
}

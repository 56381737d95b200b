// Stand-in for the NGUI 2.x UI library: UICenterOnChild, which springs a scrolled panel so that
// the child nearest the middle of the view is centred.
using UnityEngine;

/// <summary>
/// Sits on the object whose children scroll inside a UIDraggablePanel (on this object or above
/// it). Recenter finds the child nearest the centre of the panel's clipping area and springs the
/// panel so that child is centred.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
	private GameObject mCenteredObject;

	/// <summary>
	/// The child chosen by the last Recenter (null when there was none).
	/// </summary>
	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	public void Recenter()
	{
		UIDraggablePanel drag = null;
		for (Transform node = transform; node != null && drag == null; node = node.parent)
		{
			drag = node.GetComponent<UIDraggablePanel>();
		}
		if (drag == null)
		{
			return;
		}
		Transform panelTransform = drag.transform;
		UIPanel panel = drag.GetComponent<UIPanel>();
		Vector3 viewCentre = (panel != null) ? new Vector3(panel.clipRange.x, panel.clipRange.y, 0f) : Vector3.zero;

		Transform closest = null;
		Vector3 closestOffset = Vector3.zero;
		float closestDistance = float.MaxValue;
		foreach (Transform child in transform)
		{
			Vector3 offset = PositionIn(panelTransform, child) - viewCentre;
			offset.z = 0f;
			if (offset.sqrMagnitude < closestDistance)
			{
				closestDistance = offset.sqrMagnitude;
				closest = child;
				closestOffset = offset;
			}
		}
		if (closest == null)
		{
			mCenteredObject = null;
			return;
		}
		mCenteredObject = closest.gameObject;
		if (drag.scale.x == 0f)
		{
			closestOffset.x = 0f;
		}
		if (drag.scale.y == 0f)
		{
			closestOffset.y = 0f;
		}
		SpringPanel.Begin(drag.gameObject, panelTransform.localPosition - closestOffset, 8f);
	}

	/// <summary>
	/// t's position in the local space of space (an ancestor of t).
	/// </summary>
	private static Vector3 PositionIn(Transform space, Transform t)
	{
		Vector3 position = t.localPosition;
		for (Transform node = t.parent; node != null && node != space; node = node.parent)
		{
			Vector3 s = node.localScale;
			position = node.localPosition + new Vector3(s.x * position.x, s.y * position.y, s.z * position.z);
		}
		return position;
	}
}

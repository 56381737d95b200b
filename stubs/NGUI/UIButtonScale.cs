// Stand-in for the NGUI 2.x UI library: UIButtonScale, which enlarges a button's target while the
// pointer is over it or presses it.
using UnityEngine;

/// <summary>
/// Scales tweenTarget (this object when unset) by hover while the pointer is over the button and
/// by pressed while it is held; back to the base scale otherwise, and when turned off.
/// </summary>
public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

	private Vector3 mScale;
	private bool mStarted;
	private bool mHovered;

	private void Start()
	{
		Init();
	}

	private void Init()
	{
		if (!mStarted)
		{
			mStarted = true;
			if (tweenTarget == null)
			{
				tweenTarget = transform;
			}
			mScale = tweenTarget.localScale;
		}
	}

	/// <summary>
	/// Takes the target's current scale as the base scale (after the target has changed).
	/// </summary>
	public void ResetMScale()
	{
		mStarted = false;
		Init();
	}

	private void OnDisable()
	{
		if (mStarted && tweenTarget != null)
		{
			tweenTarget.localScale = mScale;
		}
	}

	private void OnHover(bool isOver)
	{
		if (enabled)
		{
			Init();
			mHovered = isOver;
			tweenTarget.localScale = isOver ? Times(mScale, hover) : mScale;
		}
	}

	private void OnPress(bool isPressed)
	{
		if (enabled)
		{
			Init();
			tweenTarget.localScale = isPressed ? Times(mScale, pressed) : (mHovered ? Times(mScale, hover) : mScale);
		}
	}

	private static Vector3 Times(Vector3 a, Vector3 b)
	{
		return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}
}

// Stand-in for the NGUI 2.x UI library: TweenPosition, a tween of the object's local position.
using UnityEngine;

/// <summary>
/// Tweens this object's local position between from and to.
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

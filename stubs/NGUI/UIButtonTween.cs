// Stand-in for the NGUI 2.x UI library: UIButtonTween, which plays the tweens of a target when its
// button is clicked.
using UnityEngine;

/// <summary>
/// On a click (while enabled) plays every tween on tweenTarget (this object when unset), and on
/// its children too when includeChildren is set, forward or in reverse; resetOnPlay starts each
/// from its beginning.
/// </summary>
public class UIButtonTween : MonoBehaviour
{
	public enum Direction
	{
		Reverse = -1,
		Forward = 1,
	}

	public GameObject tweenTarget;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay;
	public bool includeChildren;

	private void OnClick()
	{
		if (!enabled)
		{
			return;
		}
		GameObject go = (tweenTarget != null) ? tweenTarget : gameObject;
		foreach (UITweener tween in go.GetComponentsInChildren<UITweener>())
		{
			if (includeChildren || tween.gameObject == go)
			{
				tween.Play(playDirection == Direction.Forward);
				if (resetOnPlay)
				{
					tween.Reset();
				}
			}
		}
	}
}

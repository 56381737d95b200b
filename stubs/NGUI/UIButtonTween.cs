// Stand-in for the NGUI 2.x UI library: UIButtonTween, which plays the tweens of a target when its
// button is clicked.
using UnityEngine;

/// <summary>
/// On a click (while enabled) plays forward every tween on tweenTarget (this object when unset).
/// </summary>
public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;

	private void OnClick()
	{
		if (!enabled)
		{
			return;
		}
		GameObject go = (tweenTarget != null) ? tweenTarget : gameObject;
		foreach (UITweener tween in go.GetComponentsInChildren<UITweener>())
		{
			if (tween.gameObject == go)
			{
				tween.Play(true);
			}
		}
	}
}

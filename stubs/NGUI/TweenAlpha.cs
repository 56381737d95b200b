// Stand-in for the NGUI 2.x UI library: TweenAlpha, a tween of the alpha of a panel or widgets.
using UnityEngine;

/// <summary>
/// Tweens an alpha between from and to: the alpha of the UIPanel on this object if it has one,
/// otherwise of every widget on this object and below it.
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	/// <summary>
	/// The panel's alpha, or the first widget's (1 with neither); setting it sets them all.
	/// </summary>
	public float alpha
	{
		get
		{
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null)
			{
				return panel.alpha;
			}
			UIWidget widget = GetComponentInChildren<UIWidget>();
			return (widget != null) ? widget.alpha : 1f;
		}
		set
		{
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null)
			{
				panel.alpha = value;
				return;
			}
			foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
			{
				widget.alpha = value;
			}
		}
	}

	protected override void Sample(float factor)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}
}

/*
 * Base for labels that show a hero currency. Start finds the hero, adds this object to the hero's
 * uiListeners and takes the UILabel on the same object. Subclasses set lastAmount, actualAmount
 * and playTween in OnHeroChanged. Update then counts the label from lastAmount to actualAmount
 * over displayDuration seconds and snaps to the final value.
 */
using System.Collections;
using UnityEngine;

public class CurrencyListener : MonoBehaviour
{
	protected HeroInstance hero;

	protected UILabel label;

	protected int lastAmount;

	protected int actualAmount;

	protected float displayDuration = 0.8f;

	protected float displayTime;

	protected bool playTween;

	protected virtual void Start()
	{
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		hero.uiListeners.Add(base.gameObject);
		label = GetComponent<UILabel>();
	}

	protected virtual void Update()
	{
		if (playTween)
		{
			if (displayTime < displayDuration)
			{
				displayTime += Time.deltaTime;
				// The count uses the elapsed share of displayDuration as the lerp factor. For
				// example, 100 to 200 shows 150 after 0.4 s.
				int num = Mathf.FloorToInt(Mathf.Lerp(lastAmount, actualAmount, displayTime / displayDuration));
				label.text = num.ToString();
			}
			else
			{
				label.text = actualAmount.ToString();
				// Resetting displayTime lets the next change tween from zero.
				displayTime = 0f;
				playTween = false;
			}
		}
	}

	public virtual void OnHeroChanged()
	{
	}

	/// <summary>
	/// Separate coroutine tween in which t grows by deltaTime / duration each frame. The last frame
	/// may pass t above 1, which Mathf.Lerp clamps.
	/// </summary>
	public virtual IEnumerator TweenLabel(float currentValue, int actualValue, float duration)
	{
		float t = 0f;
		while (t < 1f)
		{
			t += Time.deltaTime / duration;
			int tempValue = Mathf.FloorToInt(Mathf.Lerp(currentValue, actualValue, t));
			label.text = tempValue.ToString();
			yield return null;
		}
	}
}

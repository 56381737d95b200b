/*
 * Keeps a label showing the hero's crystal count. It resets the label on enable and, when the hero
 * changes, counts from the shown value to the new one through the base class's tween.
 */
using UnityEngine;

public class CrystalListener : CurrencyListener
{
	private static bool isAlreadyUpdated = false;

	protected override void Start()
	{
		base.Start();
		label.text = hero.Crystal.ToString();
	}

	private void OnEnable()
	{
		if (hero != null)
		{
			lastAmount = hero.Crystal;
			label.text = lastAmount.ToString();
		}
	}

	public override void OnHeroChanged()
	{
		// Starts from the number currently shown, so the label text must stay a plain integer for
		// int.Parse.
		lastAmount = int.Parse(label.text);
		if (lastAmount != hero.Crystal)
		{
			actualAmount = hero.Crystal;
			playTween = true;
			label.enabled = true;
		}
	}
}

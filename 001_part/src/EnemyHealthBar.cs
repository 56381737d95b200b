using UnityEngine;

/// <summary>
/// The small health bar over an enemy; the enemy sends UpdateHealthBar whenever its health is set.
/// </summary>
public class EnemyHealthBar : MonoBehaviour
{
	public EnemyInstance enemy;
	public UISlider healthBar;

	/// <summary>
	/// Example: 15 of 40 health fills the bar to 0.375. Health below zero shows an empty bar, since
	/// the slider clamps.
	/// </summary>
	public void UpdateHealthBar()
	{
		healthBar.sliderValue = (float)enemy.Health / (float)enemy.maxHealth;
	}
}

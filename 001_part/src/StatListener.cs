using UnityEngine;

/// <summary>
/// Base for the labels that show one of the hero's stats. It registers with the hero, so the hero
/// sends OnHeroChanged and OnHeroInventoryChanged here, and StatInfo writes a stat as its base value
/// followed by the temporary and item bonuses.
/// </summary>
public class StatListener : MonoBehaviour
{
	protected HeroInstance hero;
	protected UILabel label;

	/// <summary>
	/// Set once Start has found the hero and the label; OnEnable can run before that.
	/// </summary>
	protected bool init = false;

	protected virtual void Start()
	{
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		hero.uiListeners.Add(gameObject);
		label = GetComponent<UILabel>();
		init = true;
	}

	protected virtual void OnEnable()
	{
	}

	public virtual void OnHeroChanged()
	{
	}

	public virtual void OnHeroInventoryChanged()
	{
	}

	/// <summary>
	/// Example: base 12, temporary -2 and item 3 gives "12 [FF4040]-2[-] [40FF40]+3[-]". A bonus of
	/// zero is left out, so a plain stat shows just its number.
	/// </summary>
	protected string StatInfo(int baseValue, int tempValue, int itemValue)
	{
		return baseValue.ToString() + Bonus(tempValue) + Bonus(itemValue);
	}

	private string Bonus(int value)
	{
		if (value > 0)
		{
			return " [40FF40]+" + value + "[-]";
		}
		if (value < 0)
		{
			return " [FF4040]" + value + "[-]";
		}
		return string.Empty;
	}
}

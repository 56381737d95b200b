/*
 * Fills an item info window from either an ItemInstance, which shows an amount and localized name
 * and description keyed by refID, or an ItemData, which uses its own name and description plus a
 * damage or defense icon. Both overloads pick a type icon by item type and send the stars object a
 * rarity derived from baseItemValue. A null argument returns at once and leaves the window as it
 * was.
 */
using UnityEngine;

public class ShopItemInfoWindowManager : MonoBehaviour
{
	public UILabel amountLabel;

	public UILabel descriptionLabel;

	public UILabel itemNameLabel;

	public UISprite itemTypeIcon;

	public GameObject starsPrefab;

	public UISprite damageTypeIcon;

	public void ShowItemInfo(ItemInstance item)
	{
		if (item == null)
		{
			return;
		}
		amountLabel.enabled = true;
		// Amount is shown as "x" plus the count, for example "x3".
		amountLabel.text = "x" + item.amount.ToString();
		descriptionLabel.text = Localization.Localize(item.itemData.refID + "_desc");
		string statsLine = string.Empty;
		// Only weapons, armor and pets build a stats line; for other types the description is left
		// as localized.
		switch (item.itemData.itemType)
		{
		case ItemType.Weapon:
		{
			WeaponData weaponData = (WeaponData)item.itemData;
			statsLine = weaponData.GetStatsLine();
			break;
		}
		case ItemType.Armor:
		{
			ArmorData armorData = (ArmorData)item.itemData;
			statsLine = armorData.GetStatsLine();
			break;
		}
		case ItemType.Pet:
		{
			string damagePart = ", " + Localization.instance.Get("petclonevat_damage") + " ";
			string healthPart = (Localization.instance.Get("levelUp_healthWord") + " ").Replace(":", string.Empty);
			// Pet stats come from the first effect, cast to SpawnEnemyEffect: health without
			// colons, then damage range, wrapped in a colour tag and its closing [-].
			statsLine = "[8FB2FF]" + healthPart + ((SpawnEnemyEffect)item.itemData.effects[0]).enemy.maxHealth.ToString() + damagePart + ((SpawnEnemyEffect)item.itemData.effects[0]).enemy.GetDamageRangeString() + "[-]";
			break;
		}
		}
		if (statsLine != string.Empty)
		{
			statsLine += "\n";
			// Adding the newline and inserting at index 0 puts the stats on their own line above
			// the description.
			descriptionLabel.text = descriptionLabel.text.Insert(0, statsLine);
		}
		itemNameLabel.text = Localization.Localize(item.itemData.refID + "_name");
		if (itemTypeIcon != null)
		{
			switch (item.itemData.itemType)
			{
			case ItemType.Weapon:
				itemTypeIcon.spriteName = "SkillWeaponIcon";
				break;
			case ItemType.Armor:
				itemTypeIcon.spriteName = "SkillHelmetIcon";
				break;
			case ItemType.Throwable:
				itemTypeIcon.spriteName = "ItemThrowableIcon";
				break;
			case ItemType.Gun:
				itemTypeIcon.spriteName = "ItemGunIcon";
				break;
			case ItemType.Pet:
				itemTypeIcon.spriteName = "ItemCompanionIcon";
				break;
			// Any type not listed falls back to the throwable icon.
			default:
				itemTypeIcon.spriteName = "ItemThrowableIcon";
				break;
			}
		}
		starsPrefab.SendMessage("SetRarityLevel", DataLogManager.FindRarity(item.itemData.baseItemValue), SendMessageOptions.DontRequireReceiver);
	}

	public void ShowItemInfo(ItemData itemData)
	{
		if (itemData == null)
		{
			return;
		}
		// This overload has no amount, and the damage icon starts hidden so that only weapons and
		// armor show it again.
		amountLabel.enabled = false;
		descriptionLabel.text = itemData.itemDescription;
		itemNameLabel.text = itemData.itemName;
		damageTypeIcon.gameObject.SetActive(false);
		if (itemTypeIcon != null)
		{
			switch (itemData.itemType)
			{
			case ItemType.Weapon:
				itemTypeIcon.spriteName = "SkillWeaponIcon";
				SetDamageType(((WeaponData)itemData).damageType);
				damageTypeIcon.gameObject.SetActive(true);
				break;
			case ItemType.Armor:
				Debug.Log("SETTING ARMOR ICON NOW");
				itemTypeIcon.spriteName = "SkillHelmetIcon";
				// Armor reuses the damage-type icon set, keyed by defenseIconType.
				SetDamageType(((ArmorData)itemData).defenseIconType);
				damageTypeIcon.gameObject.SetActive(true);
				break;
			case ItemType.Throwable:
				itemTypeIcon.spriteName = "ItemThrowableIcon";
				break;
			case ItemType.Gun:
				itemTypeIcon.spriteName = "ItemGunIcon";
				break;
			case ItemType.Pet:
				itemTypeIcon.spriteName = "ItemCompanionIcon";
				break;
			default:
				itemTypeIcon.spriteName = "ItemThrowableIcon";
				break;
			}
		}
		starsPrefab.SendMessage("SetRarityLevel", DataLogManager.FindRarity(itemData.baseItemValue), SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Maps each listed DamageType to a "DamageType_" sprite; any other value hides the icon and
	/// sets an empty sprite name.
	/// </summary>
	private void SetDamageType(DamageType _damageType)
	{
		string spriteName = string.Empty;
		switch (_damageType)
		{
		case DamageType.Blight:
			spriteName = "DamageType_Blight";
			break;
		case DamageType.Blunt:
			spriteName = "DamageType_Blunt";
			break;
		case DamageType.Chemical:
			spriteName = "DamageType_Chemical";
			break;
		case DamageType.Cold:
			spriteName = "DamageType_Cold";
			break;
		case DamageType.Electric:
			spriteName = "DamageType_Electric";
			break;
		case DamageType.Heat:
			spriteName = "DamageType_Heat";
			break;
		case DamageType.Sharp:
			spriteName = "DamageType_Sharp";
			break;
		default:
			damageTypeIcon.gameObject.SetActive(false);
			break;
		}
		damageTypeIcon.spriteName = spriteName;
	}
}

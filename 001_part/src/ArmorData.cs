/*
 * Equippable armor item data: UseItem swaps the target hero's current armor for this one and
 * returns the old piece to the inventory. OnUnEquip and OnEquip move buffs across that swap, and
 * OnUnEquip keeps any buff the equipped weapon also lists. UseItemAbility spends one charge to
 * apply activated effects and buffs. GetStatsLine builds colour-tagged tooltip text for defense
 * and attribute bonuses.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmorData : ItemData
{
	public List<DefenceModifier> defenceModifiers;
	public string aniAtlasNameFront = "HatF_atlas";
	public string aniAtlasNameBack = "HatB_atlas";
	public string aniSpriteName = "empty";
	public int strength;
	public int wits;
	public int fate;
	public int defense;
	public DamageType defenseIconType;
	public List<ItemEquippedEffect> equipEffects;
	public List<Effect> activatedEffects;
	public List<BuffData> activatedBuffs;

	public string equipSound;
	
	/// <summary>
	/// Basic use item.
	/// </summary>
	public override void UseItem(ItemInstance itemInstance, GameObject target, GameObject src = null)
	{
		if (target == null) 
			return;

		HeroInstance heroInstance = target.GetComponent<HeroInstance>();

		ItemInstance armorInInstance = null;
		// The old armor's buffs are removed before heroInstance.armor is overwritten. OnUnEquip
		// runs on the old piece's data and must still see the current weapon to decide which buffs
		// to keep.
		if (heroInstance != null && heroInstance.armor != null && heroInstance.armor.itemData != null) // Extra item
		{
			// Unequip effects
			armorInInstance = heroInstance.armor;
			((ArmorData)heroInstance.armor.itemData).OnUnEquip(target);
		}

		// Assign and remove
		heroInstance.armor = itemInstance;
		heroInstance.RemoveFromInventory(itemInstance);

		// Put back extra item that was there
		if (armorInInstance != null)
			heroInstance.AddToInventory(armorInInstance, true);

		DataLogManager.DiscoverArmor(itemInstance.itemData.refID);

		// Equip any effects
		OnEquip(target);
	}
	
	/// <summary>
	/// If the target or usability check fails, the method only logs and returns, so no charge is
	/// spent. Otherwise it spends one charge, applies every activated effect with no source and
	/// credits every activated buff to src.
	/// </summary>
	public void UseItemAbility(ItemInstance itemInstance, GameObject target, GameObject src = null)
	{
		if (!IsValidTarget(target, true))
		{
			Debug.Log("Invalid target");
			return;
		}

		if (!itemInstance.CheckIfItemUsable())
		{
			Debug.Log("Unable to use item");
			return;
		}

		// Decrement the amout
		itemInstance.currentCharges--;

		// Apply all the affects
		foreach (Effect effect in activatedEffects)
		{
			effect.OnEffectApplied(target, null);
		}
		// Add all activated buffs
		foreach (BuffData buff in activatedBuffs)
		{
			target.SendMessage("AddBuff", new BuffInstance(buff, target, src), SendMessageOptions.DontRequireReceiver);
		}

		if (!IsRevealed)
			IsRevealed = true;

	}

	/// <summary>
	/// Only the inherited buffs list is applied here, and each buff also spawns its particle
	/// effect. Unlike WeaponData.OnEquip, the inherited effects list is not run. Equipping reveals
	/// a mysterious item and triggers the equipSound audio event on the target.
	/// </summary>
	public void OnEquip(GameObject target)
	{
		HeroInstance heroInstance = target.GetComponent<HeroInstance>();
		
		// Add all dem buffs
		foreach (BuffData buff in this.buffs)
		{
			target.SendMessage("AddBuff", new BuffInstance(buff, target, target), SendMessageOptions.DontRequireReceiver);

			buff.InstantiateParticleEffect(target);
		}

		if (!IsRevealed)
			IsRevealed = true;

		AudioManager.TriggerEvent(equipSound, target);
	}

	public string GetStatsLine()
	{
		string statsLine = string.Empty;

		string defenseLabel = Localization.instance.Get("petclonevat_defense") + " ";
		// Zero attributes are left out. Positive ones get a leading plus and colour FFF599, and
		// negative ones keep their own minus sign with colour D187FF. Example: defense 5, strength
		// 2 and fate -1 give the defense line followed by "[FFF599]+2 <str>[-], [D187FF]-1
		// <fate>[-]".
		string defenseStatLine = "[8FB2FF]" + defenseLabel + defense.ToString() + "[-]\n";
		if (strength != 0)
		{
			statsLine += (strength > 0 ? "[FFF599]+" : "[D187FF]") + strength + " " + Localization.instance.Get("stats_str") + "[-]";
		}

		if (wits != 0)
		{
			if (statsLine != string.Empty)
				statsLine += ", ";
			
			statsLine += (wits > 0 ? "[FFF599]+" : "[D187FF]") + wits + " " + Localization.instance.Get("stats_wits") + "[-]";
		}

		if (fate != 0)
		{
			if (statsLine != string.Empty)
				statsLine += ", ";

			statsLine += (fate > 0 ? "[FFF599]+" : "[D187FF]") + fate + " " + Localization.instance.Get("stats_fate") + "[-]";
		}

		return defenseStatLine + statsLine;	
	}

	public void OnUnEquip(GameObject target)
	{
		HeroInstance heroInstance = target.GetComponent<HeroInstance>();

		foreach (BuffData buff in buffs)
		{
			// Don't remove buffs that are granated to you by your weapon if applicable
			if (heroInstance.weapon.itemData != null && heroInstance.weapon.itemData.buffs.Contains(buff))
				continue;
			
			target.SendMessage("RemoveBuff", buff, SendMessageOptions.DontRequireReceiver);
		}
	}
}

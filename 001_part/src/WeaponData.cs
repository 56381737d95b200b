/*
 * Equippable weapon item data: UseItem swaps the hero's current weapon for this one. It unequips
 * the old piece's buffs, returns the old piece to the inventory and equips the new one. OnUnEquip
 * keeps any buff the equipped armor also lists, so shared buffs survive the swap. UseItemAbility
 * spends a charge for activated effects and buffs, AttackTarget applies on-strike effects and
 * buffs per call, and GetStatsLine builds the tooltip text.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponData : ItemData 
{
	public int attack;
	public int strength;
	public int wits;
	public int fate;

	public int minDamage;
	public int maxDamage;
	public int armorPiercingAmount;

	public MeleeType meleeType = MeleeType.Slashing;
	public DamageType damageType = DamageType.Sharp;

	public string aniAtlasName;
	public string aniSpriteName;
	public string equipSound;

	public List<Effect> onStrikeEffects;
	public List<BuffData> onStrikeBuffs;
	public List<Effect> activatedEffects;
	public List<BuffData> activatedBuffs;

	#region Use Item
	public override void UseItem(ItemInstance itemInstance, GameObject target, GameObject src = null)
	{
		if (target == null) 
			return;
		
		HeroInstance heroInstance = target.GetComponent<HeroInstance>();
		
		ItemInstance weaponInInstance = null;
		// OnUnEquip runs on the displaced weapon's data before heroInstance.weapon changes, so it
		// reads that weapon's buffs and the armor that is still equipped.
		if (heroInstance != null && heroInstance.weapon != null && heroInstance.weapon.itemData != null) // Extra item
		{
			// Unequip effects
			weaponInInstance = heroInstance.weapon;
			((WeaponData)weaponInInstance.itemData).OnUnEquip(target);
		}
		
		// Assign and remove
		heroInstance.weapon = itemInstance;
		heroInstance.RemoveFromInventory(itemInstance);
		
		// Put back extra item that was there
		if (weaponInInstance != null)
			heroInstance.AddToInventory(weaponInInstance, true);
		
		DataLogManager.DiscoverWeapon(itemInstance.itemData.refID);
		
		// Equip any effects
		OnEquip(target);
	}

	/// <summary>
	/// A failed check logs and returns without spending a charge. Otherwise one charge is spent;
	/// activated effects get no source, while activated buffs are credited to src.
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

		for (int i = 0; i < activatedEffects.Count; i++)
		{
			activatedEffects[i].OnEffectApplied(target, null);
		}

		for (int i = 0; i < activatedBuffs.Count; i++)
		{
			Debug.Log ("Adding buff " + activatedBuffs[i].buffName + " to " + target.name);
			target.SendMessage("AddBuff", new BuffInstance(activatedBuffs[i], target, src), SendMessageOptions.DontRequireReceiver);
		}

		if (!IsRevealed)
			IsRevealed = true;
	}


	/// <summary>
	/// Unlike ArmorData.OnEquip, this also runs every effect in the inherited effects list before
	/// adding the buffs and their particles. Equipping reveals a mysterious weapon and triggers the
	/// equipSound audio event.
	/// </summary>
	public void OnEquip(GameObject target)
	{
		// Loop through each effect in the item and initialize them
		for (int i = 0; i < effects.Count; i++)
		{
			effects[i].OnEffectApplied(target, null);
		}

		// Add all dem buffs
		for (int i = 0; i < buffs.Count; i++)
		{
			target.SendMessage("AddBuff", new BuffInstance(buffs[i], target, target), SendMessageOptions.DontRequireReceiver);

			buffs[i].InstantiateParticleEffect(target);
		}
		
		if (!IsRevealed)
			IsRevealed = true;

		AudioManager.TriggerEvent(equipSound, target);
	}
	
	public void OnUnEquip(GameObject target)
	{
		HeroInstance heroInstance = target.GetComponent<HeroInstance>();

		for (int i = 0; i < buffs.Count; i++)
		{
			// Don't remove buffs that are granted to you by your armor if applicable
			if (heroInstance.armor.itemData != null && heroInstance.armor.itemData.buffs.Contains(buffs[i]))
				continue;
			
			target.SendMessage("RemoveBuff", buffs[i], SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion


	
	public string GetStatsLine()
	{
		string statsLine = string.Empty;

		string damageLabel = Localization.instance.Get("petclonevat_damage") + " ";
		string piercingLabel = Localization.instance.Get("item_stat_piercing") + " ";

		// Example: min 2, max 5 and piercing 1 yield "[8FB2FF]<damage> 2-5[-][FFFFFF],
		// [-][FFF599]<piercing> 1[-]\n". Piercing of 0 or less drops the middle part. Attribute
		// bonuses follow in the same format as in ArmorData.
		string offenseStatLine = "[8FB2FF]" + damageLabel + minDamage.ToString() + "-" + maxDamage.ToString() + 
							(armorPiercingAmount > 0 ? "[-][FFFFFF], [-][FFF599]" + piercingLabel + armorPiercingAmount.ToString() : string.Empty) +  "[-]\n";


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

		return offenseStatLine + statsLine;	
	}

	/// <summary>
	/// Effects are applied with src as the source, and buffs are credited to src; each buff also
	/// spawns its particle effect on the target.
	/// </summary>
	public void AttackTarget(GameObject src, GameObject target)
	{
		// Apply on strike effects
		for (int i = 0; i < onStrikeEffects.Count; i++)
		{
			onStrikeEffects[i].OnEffectApplied(target, src);
		}

		// Add on strike buffs
		for (int i = 0; i < onStrikeBuffs.Count; i++)
		{
			target.SendMessage("AddBuff", new BuffInstance(onStrikeBuffs[i], target, src), SendMessageOptions.DontRequireReceiver);
			onStrikeBuffs[i].InstantiateParticleEffect(target);
		}
	}
}

/*
 * One held copy of an item, pairing the shared ItemData with its own stack amount and charge
 * counters. UpdateByTurn refills charges after a cooldown, and CheckIfItemUsable gates use by item
 * type. The string forms save and restore the counters, with the item looked up by refID.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ItemInstance {
	public ItemData itemData;
	public int amount = 1;
	public int turnsTilCharge;
	public int currentCharges;

	public ItemInstance()
	{

	}

	public void UpdateByTurn()
	{
		// first-time initialize
		if (!init)
		{
			// The cooldown is turnsBetweenCharges + 1 because an empty item also counts down in
			// this same call. With 40 and no charges, the first call sets 41 then 40, and the 41st
			// call reaches 0, refills to maxCharges and restarts at 41. An item that still has
			// charges returns early and does not count down.
			turnsTilCharge = itemData.turnsBetweenCharges + 1;
			init = true;
		}

		if (amount <= 0)
			amount = 1;

		if (currentCharges > 0 && currentCharges != -1)
			return;
		
		if (turnsTilCharge > 0 && currentCharges <= 0)
			turnsTilCharge--;

		if (turnsTilCharge == 0 & currentCharges < itemData.maxCharges) {
			currentCharges = itemData.maxCharges;
			turnsTilCharge = itemData.turnsBetweenCharges + 1;
		}
	}

	public bool CheckIfItemUsable()
	{
		// Potions and Throwables fail when a consumable stack is empty, or when maxCharges is
		// above 0 and no charge is left. Guns with maxCharges above 0 need a charge and otherwise
		// pass. Weapon, Armor, KeyItem and Pet always pass, and any other type fails.
		switch (itemData.itemType) {
		case ItemType.Potion:
		case ItemType.Throwable:
			// Check consumables have amounts
			if (itemData.isConsumable & amount <= 0)
				return false;

			// Check if has charges to use at the min...
			if (itemData.maxCharges > 0 && currentCharges <= 0)
				return false;
			break;
		case ItemType.Gun: 
			if (itemData.maxCharges > 0)
			{
				if (currentCharges > 0)
					return true;
				else
					return false;
			}
			break;
		case ItemType.Weapon:
		case ItemType.Armor:
		case ItemType.KeyItem:
		case ItemType.Pet:
			return true;
		default:
			return false;
		}

		return true;
	}


	#region Serialization
	public string SerializeToString()
	{
		string serializedString = "{";
		
		serializedString+= "itemData : " + itemData.refID + ", ";
		serializedString+= "amount : " + amount.ToString() + ", ";
		serializedString+= "turnsTilCharge : " + turnsTilCharge.ToString() + ", ";
		serializedString+= "currentCharges : " + currentCharges.ToString();
		
		serializedString+="}";
		
		return serializedString;
	}
	
	public static ItemInstance DeserializeFromString(string serializedItem)
	{
		ItemInstance itemInstance = new ItemInstance();
		
		Dictionary<string,string> itemInstanceDict = JSONHelper.ConvertStringToDict(serializedItem);

		itemInstance.itemData = ResourceCache.GetItemData(itemInstanceDict["itemData"]);
		itemInstance.amount = System.Convert.ToInt32(itemInstanceDict["amount"]);
		itemInstance.turnsTilCharge = System.Convert.ToInt32(itemInstanceDict["turnsTilCharge"]);
		itemInstance.currentCharges = System.Convert.ToInt32(itemInstanceDict["currentCharges"]);
		// Setting init makes the first UpdateByTurn keep the loaded turnsTilCharge instead of
		// resetting it.
		itemInstance.init = true;

		if (itemInstance.itemData.isMysterious)
			itemInstance.itemData.AssignSprite();

		return itemInstance;
	}
	#endregion

	[HideInInspector] public bool init = false;

	public ItemInstance Clone ()
	{
		// MemberwiseClone makes a shallow copy: the clone has its own counters but shares the same
		// ItemData asset.
		return this.MemberwiseClone () as ItemInstance;
	}
}

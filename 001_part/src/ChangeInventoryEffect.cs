/*
 * Event effect that changes the hero's scrap and crystal, adds configured items and loot-table
 * items, and removes listed items. Any added item that does not fit is dropped instead. Listeners
 * are then told that the inventory changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeInventoryEffect : EventOptionEffect 
{
	public int scrapChange;
	public int scrapChangeMax;
	public int crystalChange;
	public LootTable lootTableToAdd;
	public List<ItemInstance> itemsToAdd;
	public List<ItemData> itemsToRemove;
	
	public override void OnEffectApplied (GameObject target, GameObject src = null)
	{
		base.OnEffectApplied (target, src);
		
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		
		// A positive max makes the scrap gain random. Integer Random.Range excludes its upper
		// bound, hence the +1: values 5 and 10 give 5 to 10 inclusive.
		if(scrapChangeMax > 0)
			hero.Scrap += Random.Range(scrapChange, scrapChangeMax + 1);
		else
			hero.Scrap += scrapChange;
			
		hero.Crystal += crystalChange;
		foreach(ItemInstance item in itemsToAdd){
            //We need seperate instances for each hero! Copy instance.
            ItemInstance currInstance = new ItemInstance();
            currInstance.itemData = item.itemData;
            currInstance.amount = item.amount;
            currInstance.currentCharges = item.currentCharges;
            currInstance.turnsTilCharge = item.turnsTilCharge;
			
			// A return of -1 is handled as no room, so the item is dropped near the hero instead.
			if(hero.AddToInventory(currInstance, true) == -1)
				hero.DropItem(currInstance);
		}
		
		// Each listed item removes only the first matching inventory entry; an item the hero lacks
		// is skipped.
		foreach(ItemData item in itemsToRemove){
			ItemInstance invEntry = hero.inventory.Find(delegate(ItemInstance tempItem){
				return tempItem.itemData == item;
			});
			
			if(invEntry != null)
				hero.inventory.Remove(invEntry);
		}
		
		if(lootTableToAdd != null){
			List<ItemInstance> items = lootTableToAdd.GetItems();
			foreach(ItemInstance item in items){
				if(hero.AddToInventory(item, true) == -1)
					hero.DropItem(item);
			}
		}
		
		hero.OnInventoryChanged(-1);
	}
	
}

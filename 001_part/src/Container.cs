/*
 * Grants the items from lootTable only when the source is tagged Hero, and reads the HeroInstance
 * from the target. Each item goes to the inventory. When AddToInventory returns -1, the item is
 * dropped instead. Otherwise UIFXHandler plays a pickup toward that slot from the hero's position.
 */
using UnityEngine;
using System.Collections.Generic;

public class Container : Effect {
	
	public LootTable lootTable;
	
	public override void OnEffectApplied(GameObject target, GameObject src) {
		base.OnEffectApplied(target, src);

		if(src.tag == "Hero"){
			HeroInstance hero = target.GetComponent<HeroInstance>();
			
			List<ItemInstance> items = lootTable.GetItems();
			
			foreach(ItemInstance item in items){
				int slot = hero.AddToInventory(item, true);
				if(slot == -1) {
					hero.DropItem(item);
				} else {
					GameObject.Find("UIFXHandler").GetComponent<UIFXHandler>().CollectItemFromWorldPos(slot, false, hero.transform.position);
				}
			}			
		}
	}
}

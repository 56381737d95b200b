/*
 * A weighted loot roll: one element is chosen by weight, and its items, plus the results of its
 * nested tables, are cloned into the returned list. During a gekko event, some scrap drops are
 * swapped for the scene's gekko currency item.
 */
using UnityEngine;
using System.Collections.Generic;

public class LootTable : ScriptableObject 
{	
	public List<LootTableElement> elements;
	
	public List<ItemInstance> GetItems()
	{
		var rnd = new System.Random();
		return GetItems(ref rnd);
	}

	public List<ItemInstance> GetItems(ref System.Random rnd)
	{
		List<ItemInstance> retList = new List<ItemInstance>();
		
		int totalWeights = 0;
		foreach (var element in elements)
		{
			totalWeights += element.weight;
		}
		
		// rndNum falls in 1..totalWeights, and weights are subtracted in list order. With weights
		// 3 and 1, rolls 1–3 pick the first element and a roll of 4 picks the second. If every
		// weight is 0 the roll is 1, no element is chosen and the list comes back empty.
		int rndNum = rnd.Next(1, totalWeights + 1);
		
		// Find where we should start dropping
		List<ItemInstance> tmpList = new List<ItemInstance>();
		foreach (var element in elements)
		{
			rndNum -= element.weight;
			if (rndNum <= 0)
			{
				//Found an item
				foreach (var item in element.items)
				{
					var newItem = item.Clone();
					tmpList.Add(newItem);
				}
				foreach (var lootTable in element.lootTables)
				{
					if (lootTable != null)
					{
						// Nested tables roll with the same rnd, so a seeded roll stays reproducible.
						foreach (var item in lootTable.GetItems(ref rnd))
						{
							var newItem = item.Clone();
							tmpList.Add(newItem);
						}
					}
				}

				if (SceneLoader.gekkoEventOn != "no")
				{
					Debug.Log("GEKKO EVENT IS ON");
					for (int i=0; i < tmpList.Count; i++)
					{
						if(tmpList[i].itemData.refID == "item_scrap_small")
						{
							Debug.Log("REPLACE " + tmpList[i].itemData.refID);
							// A result above 49 out of 0–99 is a 50% swap for small scrap; the
							// check below gives 10% for tiny scrap. The swap inserts the
							// SceneLoader's own instance, not a clone.
							if (rnd.Next(0,100) > 49)
								tmpList[i] = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().gekkoCurrencyItem;
							
						}
						else if (tmpList[i].itemData.refID == "item_scrap_tiny")
						{
							if (rnd.Next(0,100) > 89)
								tmpList[i] = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().gekkoCurrencyItem;
						}
					}
				}

				retList.AddRange(tmpList);
				break;
			}
		}
		
		return retList;
	}
}


[System.Serializable]
public class LootTableElement
{
	public int weight;
	public List<ItemInstance> items;
	public List<LootTable> lootTables;
}

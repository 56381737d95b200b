/*
 * Asset describing one store offer: its price text, display art, and the items and currency it
 * grants. As an IComparer it orders offers by index, ascending. A List.Sort that uses any instance
 * as the comparer puts unset offers (index -1) ahead of numbered ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class IAPItemData : ScriptableObject, IComparer<IAPItemData>
{
	public int index = -1;
	public string refID;
	public string altRefID;
	public bool useAltRefIDforIOS;
	public string itemName;
	public string price;
	public string atlasName;
	public string spriteName;
	public GameObject animPrefab;
	public string desc;
	public string ribbonDesc;
	public IAPItemType type;
	public List<ItemInstance> items = new List<ItemInstance>();
	public int scrapAmount;
	public int crystalAmount;
	
	public bool alreadyPurchased;
	public float timer;

	#region IComparer implementation

	public int Compare (IAPItemData a, IAPItemData b)
	{
		if (a.index > b.index) {
			return 1;
		} else if (a.index < b.index) {
			return -1;
		} else {
			return 0;
		}
	}

	#endregion


}

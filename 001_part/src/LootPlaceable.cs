/*
 * Container that, when a hero interacts, rolls its loot table, spreads the items over the empty
 * tiles next to it and then destroys itself. The map reference is found in Start, so interactions
 * must come after that.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Shattered Planet/Placeables/Loot Placeable")]
public class LootPlaceable : MonoBehaviour
{
	public LootTable lootTable;
	public GameObject itemPlaceablePrefab;
	private MapInstance map;

	private void Start()
	{
		map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
	}

	public void OnInteract(GameObject interactor)
	{
		if(interactor.tag == "Hero")
		{
			List<ItemInstance> loot = lootTable.GetItems();
			
			List<TileInstance> neighbouringEmptyTiles = map.GetNeighbouringTiles(GetComponent<PlaceableObjectInstance>().tile.coordinates);
			
			neighbouringEmptyTiles.RemoveAll(tile => !map.IsTileEmpty(tile));//Remove any tiles from the neighbouring tile list that have placeables in them
			
			//Add loot items to the empty neighbouring tiles
			foreach(ItemInstance item in loot)
			{
				// Tiles are filled in list order, one item each. With four items and two empty
				// neighbours, only two items are placed and the rest are lost when the container
				// is destroyed.
				if(neighbouringEmptyTiles.Count == 0)
					break;
				
				GameObject placeableObj = Instantiate(itemPlaceablePrefab) as GameObject;
				placeableObj.GetComponent<ItemPlaceable>().item = item;
				
				placeableObj.transform.parent = neighbouringEmptyTiles[0].transform;
				placeableObj.transform.localPosition = Vector3.zero;
				
				neighbouringEmptyTiles.RemoveAt(0);
			}
			
			Destroy(gameObject);
		}
	}
}

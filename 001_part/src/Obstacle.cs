/*
 * Breakable obstacle that takes one hit per interaction and, at zero health, plays an effect, is
 * destroyed and scatters loot. OnInteract starts BreakObstacle, whose isAnimating flag drops
 * interactions that arrive while a hit is still running. A hit counts only if the obstacle's type
 * shares a flag with the hero's obstacleBreakMask; otherwise the hero just turns to face it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Obstacle : MonoBehaviour
{
	public ObstacleType type;
	public int health;
	public LootTable lootTable;
	public GameObject itemPlaceablePrefab;
	public GameObject scrapPlaceablePrefab;
	public GameObject destroyFX;

    private bool isAnimating;
	
	private void OnInteract()
	{
		StartCoroutine("BreakObstacle");
	}
	
	private IEnumerator BreakObstacle()
	{
		// isAnimating is cleared only at the end, so a new hit can start only after the previous
		// one's half-second wait.
		if (isAnimating) yield break;

        isAnimating = true;

		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		hero.GetComponent<HeroAnimationManager>().SetFacing(GetComponent<LocatableObject>().location);
		ObstacleType breakMask = hero.obstacleBreakMask;
		// ObstacleType is tested as bit flags: any bit shared by the obstacle's type and the
		// hero's mask allows the hit.
		if((type & breakMask) != 0)	
		{
			hero.combatTarget = gameObject;
			hero.SendMessage("PlayAttackAnimation", SendMessageOptions.DontRequireReceiver);
			yield return new WaitForSeconds(0.5f);
			health -= 1;

			if(health <= 0)
			{
				if(destroyFX)
				{
					GameObject destroyFXInst = Instantiate(destroyFX) as GameObject;
					destroyFXInst.transform.position = transform.position;
				}

				AudioManager.TriggerEvent("Play_ItemBreakRock", null);
				// Destroy takes effect at the end of the frame, so DropLoot still runs with this
				// object's components and tile.
				Destroy(gameObject);
				DropLoot();
			}
		}

        isAnimating = false;
	}
	
	private void DropLoot()
	{//Won't drop loot unless a prefab is supplied and a loot table is supplied
		if(itemPlaceablePrefab != null && lootTable != null)
		{
			List<ItemInstance> loot = lootTable.GetItems();
			
			List<TileInstance> lootTiles = new List<TileInstance>();
			LocatableObject locatable = GetComponent<LocatableObject>();
			if(locatable.tile == null) { return; }
			
			lootTiles.Add(locatable.tile);//The loot will be places in the neighbouring empty tiles, the first will always be located on top of the obstacle
			
			// One tile more than the item count is requested, and the filter below removes at most
			// one of them, the hero's tile.
			List<TileInstance> neighbouringEmptyTiles = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().GetNeighbouringEmptyTiles(locatable.location, loot.Count + 1);
			GameObject hero = GameObject.FindGameObjectWithTag("Hero");
			LocatableObject heroLocatable = hero.GetComponent<LocatableObject>();
			foreach(TileInstance tile in neighbouringEmptyTiles)
			{
				if(tile != heroLocatable.tile)
				{
					lootTiles.Add(tile);
				}
			}
			
			//Add loot items to the empty neighbouring tiles
			for(int i = 0; i < loot.Count && i < lootTiles.Count; i++)
			{
				// Items and tiles pair by index, with the first item on the obstacle's own tile.
				// With three items, the own tile and two free neighbours, all three are placed;
				// items beyond the tile count are skipped.
				ItemInstance thisItem = loot[i];
				
				GameObject itemPlaceablePrefab;
				// Currency drops use the scrap prefab; the local variable shadows the field, which
				// is why the field is reached through this.
				if(thisItem.itemData.itemType == ItemType.Currency)
				{
					if(scrapPlaceablePrefab == null)
					{
						Debug.LogWarning("No scrap placeable prefab!");
						// A missing prefab ends the whole drop, including items not yet placed.
						return;
					}
					itemPlaceablePrefab = scrapPlaceablePrefab;
				}
				else
				{
					if(this.itemPlaceablePrefab == null)
					{
						Debug.LogWarning("No item placeable prefab!");
						return;
					}
					itemPlaceablePrefab = this.itemPlaceablePrefab;
				}
				// The target tile's coordinates are written on the prefab before Instantiate,
				// while the clone starts at the obstacle and StartLootDropAnimation receives the
				// tile's world position.
				itemPlaceablePrefab.GetComponent<LocatableObject>().location = lootTiles[i].coordinates;
				
				GameObject placeableObj = Instantiate(itemPlaceablePrefab, gameObject.transform.position, Quaternion.identity) as GameObject;
				placeableObj.GetComponent<ItemPlaceable>().item = thisItem;
				placeableObj.SendMessage("StartLootDropAnimation", lootTiles[i].transform.position);
			}
		}
	}
}

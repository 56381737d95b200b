/*
 * Spawns the configured enemy on the target's tile or a neighbouring tile, as a regular enemy or
 * as the hero's companion. The target may be a locatable object or a bare tile. Its own tile is
 * tried first, then each neighbour in order, and the first empty tile whose movement mask suits
 * the enemy is used. If the hero already has a companion, nothing is spawned; the candidate is
 * handed to the companion panel instead. At most one tile is used per call.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnEnemyEffect : EventOptionEffect 
{
	/// <summary>
	/// Prefab that is instantiated; its MovingObject mask decides which tiles it can use.
	/// </summary>
	public EnemyInstance enemy;
	public bool addAsCompanion = false;
	[HideInInspector()]
	public CompanionInstance companionInstance;
	public GameObject spawnEffect;

    public override void OnEffectApplied(GameObject target, GameObject src = null)
    {
        base.OnEffectApplied(target, src);

        HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
        MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
        MapCoordinate coordinates = null;
        // Locatable targets supply their location and tile; any other target must carry a
        // TileInstance.
        LocatableObject locatable = target.GetComponent<LocatableObject>();
        if (locatable == null)
        {
            coordinates = target.GetComponent<TileInstance>().coordinates;
        }
        else
        {
            coordinates = locatable.location;
        }

        List<TileInstance> neighbours = map.GetNeighbouringTiles(coordinates);
        if (locatable == null)
        {
            // The target's own tile goes first, so it is preferred over neighbours.
            neighbours.Insert(0, target.GetComponent<TileInstance>());
        }
        else
        {
            neighbours.Insert(0, target.GetComponent<LocatableObject>().tile);
        }

		foreach(TileInstance tile in neighbours){
			if(tile == null) continue;

            if (enemy == null)
            {
                Debug.LogError("Enemy is null!");
                // A missing prefab stops the whole call at the first non-null tile.
                return;
            }

			bool spawned = false;
			if(map.IsTileEmptyOfBlockables(tile)){
				// The AND of the two masks is non-zero when they share any bit, e.g. 0b0101 and
				// 0b0100 share 0b0100.
				if((tile.GetMovementMask(true)&enemy.GetComponent<MovingObject>().movementMask) != 0){
					GameObject enemyObject = null;
					if(addAsCompanion){
						// display companion dialog window and then later do follower instancing
						if (hero.companion != null){
							//there is already a companion, hand the new one over to the companion panel
							Debug.Log(enemy.followerSpawnItem.itemData.name);
							CompanionPanelHandler panel = GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().companionPanel.GetComponent<CompanionPanelHandler>();
							// The panel gets the prefab, tile and follower item for later use;
							// spawned stays false, so the call ends below.
							panel.companionObject = enemy.gameObject;
							panel.spawnLocation = tile.coordinates;
							panel.spawnItem = enemy.followerSpawnItem;
							
						}else{
							enemyObject = (GameObject)GameObject.Instantiate(enemy.gameObject);
							enemyObject.GetComponent<LocatableObject>().location = tile.coordinates;
                            hero.AddCompanion(enemyObject);

                            // The new companion also becomes the enemy handler's follower.
                            GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().EnemyHandler.follower = enemyObject.GetComponent<EnemyInstance>();
							spawned = true;
						}
					} else {
						enemyObject = (GameObject)GameObject.Instantiate(enemy.gameObject);
						enemyObject.GetComponent<LocatableObject>().location = tile.coordinates;
						// Regular enemies are registered with the enemy handler.
						GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().EnemyHandler.AddEnemy(enemyObject.GetComponent<EnemyInstance>());
						spawned = true;
					}
					if(!spawned)
						return;
					ItemPlaceable itemPlace = target.GetComponent<ItemPlaceable>();
					//Add spawn for readd
					if(itemPlace != null && itemPlace.spawnParent != null){
						// Adds the spawned enemy to the spawn parent's list.
						itemPlace.spawnParent.GetComponent<EnemyInstance>().spawnList.Add(enemyObject);
					}
					if(spawnEffect != null){
						GameObject mapGO = GameObject.FindGameObjectWithTag("Map");
						map = mapGO.GetComponent<MapInstance>();
						// The spawn effect is placed at the chosen tile's world position.
						GameObject.Instantiate(spawnEffect, mapGO.GetComponent<MapRenderer>().ConvertToRealPosition(tile.coordinates), Quaternion.identity);
					}
					// Ends after the first usable tile, so only one enemy spawns.
					return;
				}
			}
		}
    }
	
	
}

/*
 * Keeps the list of enemies and a single follower. It looks up living enemies by map coordinate,
 * and round-trips the list through a JSON-like string using EnemyInstance's own serializers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EnemyHandler : MonoBehaviour 
{	
	public EnemyInstance follower;
	public List<EnemyInstance> enemies;
	
	public void Awake () {
		enemies = new List<EnemyInstance>();
	}
		
	public string SerializeToString()
	{
		// For two enemies the output is "{enemies : [A, B]}". An empty list gives "{enemies :
		// []}".
		string serializedEnemies = "{";
		serializedEnemies += "enemies : [";
		for (int i = 0; i < enemies.Count; i++)
		{
			serializedEnemies += enemies[i].SerializeToString() + ", ";
		}
		// Strips the ", " left after the last entry.
		serializedEnemies = serializedEnemies.TrimEnd(',', ' ');
		serializedEnemies += "]";
		serializedEnemies += "}";
		return serializedEnemies;
	}
	
	public static EnemyHandler DeserializeFromString(string serializedEnemies)
	{
		// Awake runs during Instantiate, so the enemies list already exists when entries are added
		// below.
		GameObject newObject = Instantiate(ResourceCache.GetEnemyHandlerPrefab()) as GameObject;
		EnemyHandler enemyHandler = newObject.GetComponent<EnemyHandler>();
		
		Dictionary<string, string> rootDict = JSONHelper.ConvertStringToDict(serializedEnemies);
		
		// If the root has no "enemies" key, the dictionary indexer throws.
		List<string> enemyList = JSONHelper.ConvertStringToList(rootDict["enemies"]);
		
		foreach(string temp in enemyList)
		{
			enemyHandler.enemies.Add(EnemyInstance.DeserializeFromString(temp));
		}
		
		return enemyHandler;
	}
	
	public void AddEnemy(EnemyInstance enemy)
	{
		// A repeated add is ignored, so each instance appears at most once.
		if (!enemies.Contains(enemy))
			enemies.Add(enemy);
	}
	
	/// <summary>
	/// Returns the first non-null, non-dead enemy at coords, or null. When isPlayer is true,
	/// followers are skipped.
	/// </summary>
	public EnemyInstance GetEnemy(MapCoordinate coords, bool isPlayer)
	{
		if (isPlayer)
		{
			return enemies.Find(enemy => enemy != null && !enemy.isFollower && enemy.GetComponent<LocatableObject>().location == coords && enemy.aiState != EnemyAIState.Dead);
		}
		else
		{
			return enemies.Find(enemy => enemy != null && enemy.GetComponent<LocatableObject>().location == coords && enemy.aiState != EnemyAIState.Dead);
		}
	}
	
	public EnemyInstance GetFollower(MapCoordinate coords)
	{
		// Only the single follower field is checked, never the enemies list.
		if (follower != null && follower.GetComponent<LocatableObject>().location == coords)
		{
			return follower;
		}
		else
		{
			return null;
		}
	}

	
}

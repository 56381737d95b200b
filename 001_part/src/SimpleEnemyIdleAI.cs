using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// What an enemy does while it has no quarry. A follower keeps near the hero: when it stands more
/// than followDistance steps away it walks toward him. Any other enemy wanders: with wanderChance
/// percent a turn it steps onto a free neighbouring tile, unless it is stationary.
/// </summary>
public class SimpleEnemyIdleAI : BaseAIBehaviour
{
	public bool isStationary;
	public int wanderChance = 25;
	public int followDistance = 2;

	public override void Init(EnemyInstance enemy)
	{
		if(enemy.isFollower)
		{
			enemy.aiState = EnemyAIState.Following;
		}
	}

	public override IEnumerator ProcessAI(EnemyInstance enemyRequestingCommand)
	{
		if(isStationary || enemyRequestingCommand.isStationary)
		{
			yield break;
		}

		MovingObject mover = enemyRequestingCommand.GetComponent<MovingObject>();
		MapCoordinate location = enemyRequestingCommand.GetComponent<LocatableObject>().location;

		if(enemyRequestingCommand.isFollower)
		{
			MapCoordinate heroLocation = GameObject.FindGameObjectWithTag("Hero").GetComponent<LocatableObject>().location;
			if(location.CalculateManhattanDistanceBetweenCoordinates(heroLocation) <= followDistance)
			{
				yield break;
			}

			yield return mover.StartCoroutine(mover.GetPathUsingAStar(new GoalFunction(delegate (MapCoordinate coordinates) {
				return heroLocation.CalculateManhattanDistanceBetweenCoordinates(coordinates) <= followDistance;
			}), new HeuristicFunction(delegate (MapCoordinate coords) {
				return heroLocation.CalculateManhattanDistanceBetweenCoordinates(coords) - followDistance;
			}), false));
			yield return mover.StartCoroutine("MoveAlongPath");
			yield break;
		}

		if(Random.Range(0, 100) >= wanderChance)
		{
			yield break;
		}

		MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		List<MapCoordinate> freeTiles = new List<MapCoordinate>();
		MapCoordinate[] steps = { new MapCoordinate(1, 0), new MapCoordinate(-1, 0), new MapCoordinate(0, 1), new MapCoordinate(0, -1) };
		foreach(MapCoordinate step in steps)
		{
			TileInstance tile = map.GetTile(location + step);
			if(mover.CanEnterTile(tile) && tile.characterOnTile == null)
			{
				freeTiles.Add(tile.coordinates);
			}
		}
		if(freeTiles.Count == 0)
		{
			yield break;
		}

		mover.path.Clear();
		mover.path.Add(freeTiles[Random.Range(0, freeTiles.Count)]);
		yield return mover.StartCoroutine("MoveAlongPath");
	}
}

/*
 * Decides one enemy turn: keep or pick a target, attack if the Manhattan distance is within
 * attackRange, otherwise find a path toward the target and walk it. Target choice prefers
 * lastAttacker, then a current target that has a BaseCharacterInstance, then whatever the
 * CheckSight message leaves in target. With no usable target the enemy becomes Unaware. Orthogonal
 * attackers need the target in the same row or column and may retarget to whatever stands or
 * blocks on the line between. In range, a percentage roll can start a special attack; otherwise
 * the basic AttackTarget coroutine runs and is awaited.
 */
using UnityEngine;
using System.Collections;

public class SimpleEnemyAttackAI : BaseAIBehaviour {

	/// <summary>
	/// Either this flag or the enemy's own isStationary skips the move-toward-target branch.
	/// </summary>
	public bool isStationary;

	public MapInstance map;
	
	void Start () {
	
	}



	
	public override IEnumerator ProcessAI(EnemyInstance enemyRequestingCommand) {
		// Looked up by the Map tag on every call; used for the line-of-fire checks.
		map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		//make sure target is set
		
		
		//set target default, hero
		if(enemyRequestingCommand.lastAttacker != null) {
			enemyRequestingCommand.target = enemyRequestingCommand.lastAttacker;
		} else if(enemyRequestingCommand.target == null || enemyRequestingCommand.target.GetComponent<BaseCharacterInstance>() == null) {
			// The message is expected to fill target; a target without a LocatableObject is
			// treated as seeing nothing.
			enemyRequestingCommand.SendMessage("CheckSight", SendMessageOptions.DontRequireReceiver);
			
			//set target, running into destructible
			
			
			
			if(enemyRequestingCommand.target == null) {
				enemyRequestingCommand.aiState = EnemyAIState.Unaware;
				yield break;
			}
			else if(enemyRequestingCommand.target.GetComponent<LocatableObject>() == null) { //did't hit anything
				enemyRequestingCommand.target = null;
				enemyRequestingCommand.aiState = EnemyAIState.Unaware;
				yield break;
			}
		}
		
		
		MapCoordinate enemyLocation = enemyRequestingCommand.GetComponent<LocatableObject>().location;
		MapCoordinate targetLocation = enemyRequestingCommand.target.GetComponent<LocatableObject>().location;
		int distanceToTarget = 0;
		targetLocation = enemyRequestingCommand.target.GetComponent<LocatableObject>().location;
		
		
		// Range counts orthogonal steps: from (2,3) to (4,4) is 3.
		distanceToTarget = enemyLocation.CalculateManhattanDistanceBetweenCoordinates(targetLocation);
		
		//if target is in attack range, attack the target
		if(distanceToTarget <= enemyRequestingCommand.attackRange) {//in range
			// Orthogonal attackers hit only along a row or column; a target on neither ends the
			// turn with no attack and no movement.
			if(enemyRequestingCommand.orthogonal) {
				//shoot along tiles in a direction toward the target
				
				EnemyInstance target;
				EnemyInstance follower;
				// Each scan walks from the tile next to the enemy up to the target's tile. An
				// enemy or follower overwrites the target and the scan goes on. A tile whose
				// placed object lacks the Walking flag becomes the target and stops the scan. The
				// result is the first blocking tile reached, else the farthest occupant found,
				// else the original target.
				if(targetLocation.x == enemyLocation.x) {//target in same column. hit them and anything in between.
					if(enemyRequestingCommand.hitFirstAvailableTarget) {
						if (targetLocation.y > enemyLocation.y) { //target is above column
							for (int i = enemyLocation.y + 1; i <= targetLocation.y; i++) {
								target = map.GetEnemy(new MapCoordinate(targetLocation.x, i), false);
								if (target) {
									enemyRequestingCommand.target = target.gameObject;
								}
								else if((follower = map.enemyHandler.GetFollower(new MapCoordinate(targetLocation.x, i))) != null) {
									enemyRequestingCommand.target = follower.gameObject;
								}
								else {
									//wall
									TileInstance tile = map.GetTile(new MapCoordinate(targetLocation.x, i));
									if(tile != null && tile.placeableObjectInstance != null && (tile.placeableObjectInstance.movementMask & MovementMode.Walking) == 0) {
										enemyRequestingCommand.target = tile.gameObject;
										break;
									}
								}
							}
						} else { //target is below column
							for (int i = enemyLocation.y - 1; i >= targetLocation.y; i--) {
								target = map.GetEnemy(new MapCoordinate(targetLocation.x, i), false);
								if (target) {
									enemyRequestingCommand.target = target.gameObject;
								}
								else if((follower = map.enemyHandler.GetFollower(new MapCoordinate(targetLocation.x, i))) != null) {
									enemyRequestingCommand.target = follower.gameObject;
								}
								else {
									//wall
									TileInstance tile = map.GetTile(new MapCoordinate(targetLocation.x, i));
									if(tile != null && tile.placeableObjectInstance != null && (tile.placeableObjectInstance.movementMask & MovementMode.Walking) == 0) {
										enemyRequestingCommand.target = tile.gameObject;
										break;
									}
								}
							}
						}
					}
					
					
					
				} else if(targetLocation.y == enemyLocation.y) { //target in same row. hit them and anything in between.
					if(targetLocation.x > enemyLocation.x) {//target is to the right of the column
						if(enemyRequestingCommand.hitFirstAvailableTarget) {
							for(int i = enemyLocation.x + 1;i <= targetLocation.x; i++) {
								target = map.GetEnemy(new MapCoordinate(i, targetLocation.y), false);
								if(target) {
									enemyRequestingCommand.target = target.gameObject;
								}
								else if((follower = map.enemyHandler.GetFollower(new MapCoordinate(i, targetLocation.y))) != null) {
									enemyRequestingCommand.target = follower.gameObject;
								}
								else {
									//wall
									TileInstance tile = map.GetTile(new MapCoordinate(i, targetLocation.y));
									if(tile != null && tile.placeableObjectInstance != null && (tile.placeableObjectInstance.movementMask & MovementMode.Walking) == 0) {
										enemyRequestingCommand.target = tile.gameObject;
										break;
									}
								}
							}
						}
					} else {//target is to the left of the column
						if(enemyRequestingCommand.hitFirstAvailableTarget) {
							for(int i = enemyLocation.x - 1; i >= targetLocation.x; i--) {
								target = map.GetEnemy(new MapCoordinate(i, targetLocation.y), false);
								if(target) {
									enemyRequestingCommand.target = target.gameObject;
								}
								else if((follower = map.enemyHandler.GetFollower(new MapCoordinate(i, targetLocation.y))) != null) {
									enemyRequestingCommand.target = follower.gameObject;
								}
								else {
									//wall
									TileInstance tile = map.GetTile(new MapCoordinate(i, targetLocation.y));
									if(tile != null && tile.placeableObjectInstance != null && (tile.placeableObjectInstance.movementMask & MovementMode.Walking) == 0) {
										enemyRequestingCommand.target = tile.gameObject;
										break;
									}
								}
							}
						}
					}
				} else {
					//target not in a direct line. diaglonal shots not allowed. don't hit anything.
					yield break;
				}
				
			}
			
			
			
			//use special on the hero
			
			int random = Random.Range(0, 100);
			
			// Random.Range with int arguments excludes the upper bound, so random is 0 to 99.
			int cumulativePercentage = 0;
			
			// Chances stack into bands. With 20 and 30, a roll of 0 to 19 picks the first special,
			// 20 to 49 the second, and 50 to 99 the basic attack. The special is started but not
			// awaited.
			for (int i = 0; i < enemyRequestingCommand.enemySpecialAttacks.Count; i++)
			{
				cumulativePercentage += enemyRequestingCommand.enemySpecialAttacks[i].activationChance;
				
				if (cumulativePercentage > random)
				{
					enemyRequestingCommand.StartCoroutine("UseSpecialAttack", enemyRequestingCommand.enemySpecialAttacks[i]);
					yield break;
				}
			}
			
			yield return enemyRequestingCommand.StartCoroutine("AttackTarget");

		} else if(!isStationary && !enemyRequestingCommand.isStationary) { //if target not in range, move toward target
			
			//get path to target using astar
			
			MovingObject mover = enemyRequestingCommand.GetComponent<MovingObject>();
			
			// The goal accepts any tile within attackRange of the target, and the heuristic is
			// Chebyshev distance minus attackRange. The search is awaited before MoveAlongPath
			// starts.
			yield return mover.StartCoroutine(mover.GetPathUsingAStar(new GoalFunction(delegate (MapCoordinate coordinates) {
				return(targetLocation.CalculateManhattanDistanceBetweenCoordinates(coordinates) <= enemyRequestingCommand.attackRange);
			}), new HeuristicFunction(delegate (MapCoordinate coords) {
				return targetLocation.CalculateChebyshevDistanceBetweenCoordinates(coords) - enemyRequestingCommand.attackRange;
			}), true));

			yield return mover.StartCoroutine("MoveAlongPath");
		}
		
	}
	
}

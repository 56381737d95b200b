using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Moves a character (hero or enemy) over the map's tiles, one orthogonal step at a time. The A*
/// searches fill path with the coordinates after the start, ending at the goal (empty when the goal
/// cannot be reached or is where the mover stands); MoveAlongPath takes one step of it per turn.
/// A tile can be entered when its movement mask, counting its placeable, shares a bit with
/// movementMask. A step into another character is refused: the path is dropped, a hero is told
/// when an enemy blocks it, and a hero trades places with its own follower. Jumps fly over several
/// tiles; off the map or into water the jumper falls.
/// </summary>
[RequireComponent(typeof(LocatableObject))]
public class MovingObject : MonoBehaviour
{
	[MovementMask]
	public MovementMode movementMask = MovementMode.Walking;
	public List<MapCoordinate> path = new List<MapCoordinate>();
	[HideInInspector]
	public bool isMoving;
	[HideInInspector]
	public bool endOfPath = true;

	/// <summary>
	/// Seconds one step takes.
	/// </summary>
	public float stepTime = 0.25f;
	/// <summary>
	/// Seconds a jump takes, and how high (world units) its arc goes.
	/// </summary>
	public float jumpTime = 0.5f;
	public float jumpHeight = 80f;

	/// <summary>
	/// Nodes the search looks at before it waits a frame.
	/// </summary>
	public int searchNodesPerFrame = 400;

	private static readonly MapCoordinate[] steps = { new MapCoordinate(1, 0), new MapCoordinate(-1, 0), new MapCoordinate(0, 1), new MapCoordinate(0, -1) };

	private MapInstance map;
	private MapInstance Map
	{
		get
		{
			if (map == null)
			{
				map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
			}
			return map;
		}
	}

	/// <summary>
	/// Finds a path to destination. With ignoreCharacters, tiles holding characters count as free,
	/// so the walk runs into whoever stands in the way.
	/// </summary>
	public IEnumerator GetPathUsingAStar(MapCoordinate destination, bool ignoreCharacters)
	{
		return GetPathUsingAStar(coords => coords == destination, coords => coords.CalculateManhattanDistanceBetweenCoordinates(destination), ignoreCharacters);
	}

	/// <summary>
	/// Finds the shortest path to the nearest coordinate that isGoal accepts, guided by heuristic.
	/// </summary>
	public IEnumerator GetPathUsingAStar(GoalFunction isGoal, HeuristicFunction heuristic, bool ignoreCharacters)
	{
		path.Clear();
		MapCoordinate start = GetComponent<LocatableObject>().location;
		if (isGoal(start))
		{
			yield break;
		}

		Dictionary<MapCoordinate, int> cost = new Dictionary<MapCoordinate, int>();
		Dictionary<MapCoordinate, int> estimate = new Dictionary<MapCoordinate, int>();
		Dictionary<MapCoordinate, MapCoordinate> cameFrom = new Dictionary<MapCoordinate, MapCoordinate>();
		HashSet<MapCoordinate> closed = new HashSet<MapCoordinate>();
		List<MapCoordinate> open = new List<MapCoordinate>();

		cost[start] = 0;
		estimate[start] = heuristic(start);
		open.Add(start);

		int searched = 0;
		while (open.Count > 0)
		{
			int best = 0;
			for (int i = 1; i < open.Count; i++)
			{
				if (estimate[open[i]] < estimate[open[best]])
				{
					best = i;
				}
			}
			MapCoordinate current = open[best];
			open.RemoveAt(best);

			if (isGoal(current))
			{
				while (current != start)
				{
					path.Insert(0, current);
					current = cameFrom[current];
				}
				yield break;
			}
			closed.Add(current);

			foreach (MapCoordinate step in steps)
			{
				MapCoordinate next = current + step;
				if (closed.Contains(next))
				{
					continue;
				}
				TileInstance tile = Map.GetTile(next);
				if (!CanEnterTile(tile) || (!ignoreCharacters && Occupant(tile) != null))
				{
					continue;
				}
				int nextCost = cost[current] + 1;
				int knownCost;
				if (cost.TryGetValue(next, out knownCost) && knownCost <= nextCost)
				{
					continue;
				}
				cost[next] = nextCost;
				estimate[next] = nextCost + heuristic(next);
				cameFrom[next] = current;
				if (!open.Contains(next))
				{
					open.Add(next);
				}
			}

			searched++;
			if (searched % searchNodesPerFrame == 0)
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Takes the next step of path. The mover holds the new tile from the moment it sets off and
	/// enters it (TileInstance.OnEnter) on arrival.
	/// </summary>
	public IEnumerator MoveAlongPath()
	{
		if (path.Count == 0)
		{
			endOfPath = true;
			yield break;
		}

		MapCoordinate next = path[0];
		TileInstance nextTile = Map.GetTile(next);
		if (!CanEnterTile(nextTile))
		{
			// The ground changed under the path.
			ClearPath();
			yield break;
		}

		BaseCharacterInstance occupant = Occupant(nextTile);
		if (occupant != null)
		{
			EnemyInstance enemy = occupant as EnemyInstance;
			HeroInstance hero = GetComponent<HeroInstance>();
			if (hero != null && enemy != null && enemy.isFollower && !enemy.GetComponent<MovingObject>().isMoving)
			{
				// The follower sets off first, so each ends up linked to the other's tile.
				path.RemoveAt(0);
				MovingObject follower = enemy.GetComponent<MovingObject>();
				MapCoordinate here = GetComponent<LocatableObject>().location;
				follower.StartCoroutine(follower.Step(here, Map.GetTile(here)));
				yield return StartCoroutine(Step(next, nextTile));
			}
			else
			{
				ClearPath();
				if (hero != null && enemy != null)
				{
					hero.OnPathBlockedByEnemy(enemy);
				}
				yield break;
			}
		}
		else
		{
			path.RemoveAt(0);
			yield return StartCoroutine(Step(next, nextTile));
		}

		if (path.Count == 0)
		{
			endOfPath = true;
			GetComponent<BaseAnimManager>().PlayIdleAnimation();
		}
	}

	/// <summary>
	/// Drops the rest of the path and, unless a step is under way, stands idle once the rig is built
	/// (a hero hurt on its start tile is stopped before its Start builds the rig).
	/// </summary>
	public void Stop()
	{
		ClearPath();
		if (!isMoving && GetComponentInChildren<SmoothMoves.BoneAnimation>() != null)
		{
			GetComponent<BaseAnimManager>().PlayIdleAnimation();
		}
	}

	public void ClearPath()
	{
		path.Clear();
		endOfPath = true;
	}

	/// <summary>
	/// True when the tile is on the map and its movement mask, counting its placeable, allows this
	/// mover. Characters on the tile are not looked at.
	/// </summary>
	public bool CanEnterTile(TileInstance tile)
	{
		return tile != null && (tile.GetMovementMask(true) & movementMask) != 0;
	}

	/// <summary>
	/// Jumps up to distance tiles toward facing. The jump stops short before a tile it may not
	/// enter or that holds a character; a tile off the map, or water it cannot move in, is where it
	/// falls: a hero falls to the next level (HeroInstance.Fall), anything else dies of the fall.
	/// With faceAway the jumper turns to face the way it jumps.
	/// </summary>
	public IEnumerator Jump(int distance, Facing facing, bool faceAway)
	{
		LocatableObject locatable = GetComponent<LocatableObject>();
		MapCoordinate step = StepToward(facing);
		MapCoordinate start = locatable.location;
		MapCoordinate landing = start;
		bool falls = false;

		for (int i = 1; i <= distance; i++)
		{
			MapCoordinate coord = new MapCoordinate(start.x + step.x * i, start.y + step.y * i);
			TileInstance tile = Map.GetTile(coord);
			if (tile == null || (!CanEnterTile(tile) && tile.terrainData.refID == "Water"))
			{
				landing = coord;
				falls = true;
				break;
			}
			if (!CanEnterTile(tile) || Occupant(tile) != null)
			{
				break;
			}
			landing = coord;
		}

		if (landing == start)
		{
			yield break;
		}

		BaseAnimManager anim = GetComponent<BaseAnimManager>();
		if (faceAway)
		{
			anim.facing = facing;
		}
		ClearPath();
		isMoving = true;
		LeaveTile(locatable.tile);
		locatable.location = landing;

		IEnumerator arc = MoveInArc(transform, Map.GetComponent<MapRenderer>().ConvertToRealPosition(landing), jumpHeight, jumpTime);
		while (arc.MoveNext())
		{
			yield return arc.Current;
		}
		isMoving = false;

		if (falls)
		{
			HeroInstance hero = GetComponent<HeroInstance>();
			if (hero != null)
			{
				hero.StartCoroutine(hero.Fall());
			}
			else
			{
				SendMessage("Die", DeathType.Fall, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			Map.GetTile(landing).OnEnter(gameObject);
			anim.PlayIdleAnimation();
		}
	}

	/// <summary>
	/// Walks onto the neighbouring tile: facing and walk clip, tile link moved at once, position
	/// slid over stepTime, then the tile is entered.
	/// </summary>
	private IEnumerator Step(MapCoordinate next, TileInstance nextTile)
	{
		LocatableObject locatable = GetComponent<LocatableObject>();
		BaseAnimManager anim = GetComponent<BaseAnimManager>();
		isMoving = true;
		endOfPath = false;

		anim.SetFacing(next);
		anim.PlayWalkAnimation();

		LeaveTile(locatable.tile);
		locatable.location = next;

		IEnumerator slide = MoveInArc(transform, Map.GetComponent<MapRenderer>().ConvertToRealPosition(next), 0f, stepTime);
		while (slide.MoveNext())
		{
			yield return slide.Current;
		}

		nextTile.OnEnter(gameObject);
		SendMessage("FadePath", SendMessageOptions.DontRequireReceiver);
		isMoving = false;
	}

	/// <summary>
	/// Moves moved from where it is to destination over duration seconds, lifted along an arc that
	/// peaks at height halfway (height 0 slides straight), and leaves it exactly on destination.
	/// Jumps, steps and dropped items move this way.
	/// </summary>
	public static IEnumerator MoveInArc(Transform moved, Vector3 destination, float height, float duration)
	{
		Vector3 from = moved.position;
		float t = 0f;
		while (t < 1f)
		{
			t = Mathf.Min(1f, t + Time.deltaTime / duration);
			moved.position = Vector3.Lerp(from, destination, t) + Vector3.up * (4f * height * t * (1f - t));
			yield return null;
		}
		moved.position = destination;
	}

	/// <summary>
	/// Tells the ground effect and blight of the tile being left that the mover is gone.
	/// </summary>
	private void LeaveTile(TileInstance tile)
	{
		if (tile == null)
		{
			return;
		}
		if (tile.groundEffect != null)
		{
			tile.groundEffect.OnExit(gameObject);
		}
		if (tile.blight != null)
		{
			tile.blight.OnExit(gameObject);
		}
	}

	/// <summary>
	/// A living character other than this one standing on the tile, or null.
	/// </summary>
	private BaseCharacterInstance Occupant(TileInstance tile)
	{
		BaseCharacterInstance occupant = tile.characterOnTile;
		if (occupant == null || occupant.gameObject == gameObject)
		{
			return null;
		}
		EnemyInstance enemy = occupant as EnemyInstance;
		if (enemy != null && enemy.aiState == EnemyAIState.Dead)
		{
			return null;
		}
		return occupant;
	}

	private static MapCoordinate StepToward(Facing facing)
	{
		switch (facing)
		{
		case Facing.FrontRight:
			return new MapCoordinate(1, 0);
		case Facing.BackLeft:
			return new MapCoordinate(-1, 0);
		case Facing.BackRight:
			return new MapCoordinate(0, 1);
		default:
			return new MapCoordinate(0, -1);
		}
	}
}

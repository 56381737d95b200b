using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a new level's map for a theme: rooms joined by corridors inside the theme's grid, the
/// hero in the first room, the teleporter in the room farthest from it, then the theme's
/// placeables and enemies. Every random draw comes from SceneLoader.Rnd, so one seed always gives
/// the same map. Placeables stand only where all eight tiles around are floor and no other
/// placeable is next to them, so every floor tile stays reachable.
/// </summary>
[AddComponentMenu("Shattered Planet/Map/Map Generator")]
public class MapGenerator : MonoBehaviour
{
	/// <summary>
	/// No enemy is placed closer than this (steps along the axes) to the hero's start.
	/// </summary>
	public int enemySafeDistance = 4;

	public void GenerateMap(MapInstance map, EnemyHandler enemyHandler, HeroInstance hero, MapTheme theme, GameObject tilePrefab)
	{
		System.Random rnd = SceneLoader.Rnd;
		MapRenderer mapRenderer = map.GetComponent<MapRenderer>();

		map.theme = theme.refID;
		map.themeAsset = theme;
		map.environment = theme.environment;

		// Rooms as {x, y, width, height}, kept one tile apart.
		List<int[]> rooms = new List<int[]>();
		for (int attempt = 0; attempt < theme.roomCount * 10 && rooms.Count < theme.roomCount; attempt++)
		{
			int width = Mathf.Min(rnd.Next(theme.minRoomSize, theme.maxRoomSize + 1), theme.mapWidth);
			int height = Mathf.Min(rnd.Next(theme.minRoomSize, theme.maxRoomSize + 1), theme.mapHeight);
			int[] room = new int[] { rnd.Next(0, theme.mapWidth - width + 1), rnd.Next(0, theme.mapHeight - height + 1), width, height };
			if (!rooms.Exists(other => RoomsTouch(room, other)))
			{
				rooms.Add(room);
			}
		}

		List<MapCoordinate> floor = new List<MapCoordinate>();
		HashSet<MapCoordinate> floorSet = new HashSet<MapCoordinate>();
		foreach (int[] room in rooms)
		{
			for (int x = room[0]; x < room[0] + room[2]; x++)
			{
				for (int y = room[1]; y < room[1] + room[3]; y++)
				{
					AddFloor(new MapCoordinate(x, y), floor, floorSet);
				}
			}
		}
		// Each room is joined to the one before it by an L-shaped corridor between their centres.
		for (int i = 1; i < rooms.Count; i++)
		{
			MapCoordinate from = RoomCentre(rooms[i - 1]);
			MapCoordinate to = RoomCentre(rooms[i]);
			MapCoordinate corner = rnd.Next(2) == 0 ? new MapCoordinate(to.x, from.y) : new MapCoordinate(from.x, to.y);
			AddCorridor(from, corner, floor, floorSet);
			AddCorridor(corner, to, floor, floorSet);
		}

		foreach (MapCoordinate coord in floor)
		{
			map.CreateTile(coord, theme.floorTerrains[rnd.Next(theme.floorTerrains.Count)], tilePrefab);
		}

		MapCoordinate start = RoomCentre(rooms[0]);
		hero.GetComponent<LocatableObject>().location = start;
		hero.transform.position = mapRenderer.ConvertToRealPosition(start);

		// Placeable spots: inner floor tiles away from the start and from other placeables.
		List<MapCoordinate> placeableSpots = floor.FindAll(coord => coord != start && IsInnerFloor(coord, floorSet));

		int[] farthestRoom = rooms[0];
		foreach (int[] room in rooms)
		{
			if (RoomCentre(room).CalculateManhattanDistanceBetweenCoordinates(start) > RoomCentre(farthestRoom).CalculateManhattanDistanceBetweenCoordinates(start))
			{
				farthestRoom = room;
			}
		}
		if (!string.IsNullOrEmpty(theme.teleporter))
		{
			List<MapCoordinate> roomSpots = placeableSpots.FindAll(coord => IsInRoom(coord, farthestRoom));
			PlacePlaceable(map, theme.teleporter, roomSpots.Count > 0 ? roomSpots : placeableSpots, placeableSpots, rnd);
		}
		foreach (string refID in theme.requiredPlaceables)
		{
			PlacePlaceable(map, refID, placeableSpots, placeableSpots, rnd);
		}
		int placeableCount = theme.placeables.Count > 0 ? rnd.Next(theme.minPlaceables, theme.maxPlaceables + 1) : 0;
		for (int i = 0; i < placeableCount; i++)
		{
			PlacePlaceable(map, theme.placeables[rnd.Next(theme.placeables.Count)], placeableSpots, placeableSpots, rnd);
		}

		List<MapCoordinate> enemySpots = floor.FindAll(coord => coord.CalculateManhattanDistanceBetweenCoordinates(start) >= enemySafeDistance);
		foreach (string refID in theme.requiredEnemies)
		{
			PlaceEnemy(map, enemyHandler, refID, enemySpots, rnd);
		}
		int enemyCount = theme.enemies.Count > 0 ? rnd.Next(theme.minEnemies, theme.maxEnemies + 1) : 0;
		for (int i = 0; i < enemyCount; i++)
		{
			PlaceEnemy(map, enemyHandler, theme.enemies[rnd.Next(theme.enemies.Count)], enemySpots, rnd);
		}
	}

	/// <summary>
	/// Puts the placeable on a random one of spots and takes that tile and the eight around it out
	/// of available.
	/// </summary>
	private void PlacePlaceable(MapInstance map, string refID, List<MapCoordinate> spots, List<MapCoordinate> available, System.Random rnd)
	{
		GameObject prefab = ResourceCache.GetPlaceablePrefab(refID);
		if (prefab == null)
		{
			Debug.LogWarning("No placeable prefab: " + refID);
			return;
		}
		if (spots.Count == 0)
		{
			return;
		}
		MapCoordinate spot = spots[rnd.Next(spots.Count)];
		available.RemoveAll(coord => coord.CalculateChebyshevDistanceBetweenCoordinates(spot) <= 1);
		spots.RemoveAll(coord => coord.CalculateChebyshevDistanceBetweenCoordinates(spot) <= 1);

		PlaceableObjectInstance placeable = ((GameObject)Instantiate(prefab)).GetComponent<PlaceableObjectInstance>();
		placeable.GetComponent<LocatableObject>().location = spot;
		map.AddPlaceableObject(placeable);
		placeable.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Puts the enemy on a random free spot whose tile it can move on, and adds it to the handler.
	/// </summary>
	private void PlaceEnemy(MapInstance map, EnemyHandler enemyHandler, string refID, List<MapCoordinate> spots, System.Random rnd)
	{
		GameObject prefab = ResourceCache.GetEnemyPrefab(refID);
		if (prefab == null)
		{
			Debug.LogWarning("No enemy prefab: " + refID);
			return;
		}
		MovementMode mask = prefab.GetComponent<MovingObject>().movementMask;
		List<MapCoordinate> usable = spots.FindAll(coord => (map.GetTile(coord).GetMovementMask(true) & mask) != 0);
		if (usable.Count == 0)
		{
			return;
		}
		MapCoordinate spot = usable[rnd.Next(usable.Count)];
		spots.Remove(spot);

		GameObject enemyObject = (GameObject)Instantiate(prefab, map.GetComponent<MapRenderer>().ConvertToRealPosition(spot), Quaternion.identity);
		enemyObject.GetComponent<LocatableObject>().location = spot;
		enemyHandler.AddEnemy(enemyObject.GetComponent<EnemyInstance>());
	}

	private static void AddFloor(MapCoordinate coord, List<MapCoordinate> floor, HashSet<MapCoordinate> floorSet)
	{
		if (floorSet.Add(coord))
		{
			floor.Add(coord);
		}
	}

	/// <summary>
	/// A straight run of floor from one coordinate to another on the same row or column.
	/// </summary>
	private static void AddCorridor(MapCoordinate from, MapCoordinate to, List<MapCoordinate> floor, HashSet<MapCoordinate> floorSet)
	{
		int stepX = System.Math.Sign(to.x - from.x);
		int stepY = System.Math.Sign(to.y - from.y);
		MapCoordinate coord = from;
		AddFloor(coord, floor, floorSet);
		while (coord != to)
		{
			coord = new MapCoordinate(coord.x + stepX, coord.y + stepY);
			AddFloor(coord, floor, floorSet);
		}
	}

	private static bool RoomsTouch(int[] a, int[] b)
	{
		return a[0] <= b[0] + b[2] && b[0] <= a[0] + a[2] && a[1] <= b[1] + b[3] && b[1] <= a[1] + a[3];
	}

	private static MapCoordinate RoomCentre(int[] room)
	{
		return new MapCoordinate(room[0] + room[2] / 2, room[1] + room[3] / 2);
	}

	private static bool IsInRoom(MapCoordinate coord, int[] room)
	{
		return coord.x >= room[0] && coord.x < room[0] + room[2] && coord.y >= room[1] && coord.y < room[1] + room[3];
	}

	private static bool IsInnerFloor(MapCoordinate coord, HashSet<MapCoordinate> floorSet)
	{
		for (int dx = -1; dx <= 1; dx++)
		{
			for (int dy = -1; dy <= 1; dy++)
			{
				if (!floorSet.Contains(new MapCoordinate(coord.x + dx, coord.y + dy)))
				{
					return false;
				}
			}
		}
		return true;
	}
}

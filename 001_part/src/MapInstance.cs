using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The level's map (the Map prefab, tag Map): its tiles by coordinate, its placeables and the
/// objects of the scene that act on it. Distances for radii are straight-line distances between
/// coordinates. Tiles out of the camera's view are hidden (map hiding).
/// </summary>
[AddComponentMenu("Shattered Planet/Map/Map Instance")]
public class MapInstance : MonoBehaviour
{
	[HideInInspector]
	public EnemyHandler enemyHandler;
	[HideInInspector]
	public EventHandler eventHandler;
	[HideInInspector]
	public HeroInstance hero;
	[HideInInspector]
	public FogSystem fog;

	public Environment environment;
	/// <summary>
	/// refID of the map's theme; empty when it has none.
	/// </summary>
	public string theme = string.Empty;
	public MapTheme themeAsset;

	public List<PlaceableObjectInstance> placeableObjects = new List<PlaceableObjectInstance>();
	/// <summary>
	/// The placeable tagged Teleporter.
	/// </summary>
	[HideInInspector]
	public GameObject teleporter;

	private Dictionary<MapCoordinate, TileInstance> tiles;

	// Map hiding: half the size of the screen area kept shown, in world units, how many tiles that
	// reaches along an axis, and the tiles shown around viewCentre.
	private float viewHalfWidth;
	private float viewHalfHeight;
	private int viewDistance;
	private MapCoordinate viewCentre;
	private List<TileInstance> visibleTiles;

	private void Awake()
	{
		tiles = new Dictionary<MapCoordinate, TileInstance>();
		visibleTiles = new List<TileInstance>();
	}

	/// <summary>
	/// Every tile made for the map, broken-away ones included.
	/// </summary>
	public ICollection<TileInstance> Tiles
	{
		get { return tiles.Values; }
	}

	/// <summary>
	/// Makes a tile of the given ground at coord from tilePrefab, as a child of the map.
	/// </summary>
	public TileInstance CreateTile(MapCoordinate coord, TerrainData terrain, GameObject tilePrefab)
	{
		GameObject tileObject = (GameObject)Instantiate(tilePrefab);
		tileObject.name = "Tile " + coord;
		tileObject.transform.parent = transform;
		tileObject.transform.position = GetComponent<MapRenderer>().ConvertToRealPosition(coord);

		TileInstance tile = tileObject.GetComponent<TileInstance>();
		tile.coordinates = coord;
		tile.SetTerrain(terrain);
		tiles[coord] = tile;
		return tile;
	}

	/// <summary>
	/// Null off the map and on a tile that has broken away (switched inactive).
	/// </summary>
	public TileInstance GetTile(MapCoordinate coord)
	{
		TileInstance tile;
		if (coord != null && tiles.TryGetValue(coord, out tile) && tile != null && tile.gameObject.activeSelf)
		{
			return tile;
		}
		return null;
	}

	/// <summary>
	/// The tiles no farther than radius from centre, nearest first; radius 0 is the centre alone.
	/// </summary>
	public List<TileInstance> GetTilesWithinRadius(MapCoordinate centre, float radius)
	{
		List<TileInstance> found = new List<TileInstance>();
		int reach = Mathf.FloorToInt(radius);
		for (int dx = -reach; dx <= reach; dx++)
		{
			for (int dy = -reach; dy <= reach; dy++)
			{
				if (dx * dx + dy * dy > radius * radius)
				{
					continue;
				}
				TileInstance tile = GetTile(new MapCoordinate(centre.x + dx, centre.y + dy));
				if (tile != null)
				{
					found.Add(tile);
				}
			}
		}
		return found.OrderBy(tile => SquaredDistance(tile.coordinates, centre)).ToList();
	}

	/// <summary>
	/// The living hero, enemies and follower standing no farther than radius from centre, nearest
	/// first.
	/// </summary>
	public List<BaseCharacterInstance> GetCharactersWithinRadius(MapCoordinate centre, float radius)
	{
		List<BaseCharacterInstance> characters = new List<BaseCharacterInstance>();
		if (hero != null && !hero.isDead)
		{
			characters.Add(hero);
		}
		if (enemyHandler != null)
		{
			foreach (EnemyInstance enemy in enemyHandler.enemies)
			{
				if (enemy != null && enemy.aiState != EnemyAIState.Dead)
				{
					characters.Add(enemy);
				}
			}
			if (enemyHandler.follower != null && enemyHandler.follower.aiState != EnemyAIState.Dead && !characters.Contains(enemyHandler.follower))
			{
				characters.Add(enemyHandler.follower);
			}
		}
		return characters
			.Where(character => SquaredDistance(character.GetComponent<LocatableObject>().location, centre) <= radius * radius)
			.OrderBy(character => SquaredDistance(character.GetComponent<LocatableObject>().location, centre))
			.ToList();
	}

	/// <summary>
	/// The tiles one step away along the axes, in the order +x, -x, +y, -y.
	/// </summary>
	public List<TileInstance> GetNeighbouringTiles(MapCoordinate coord)
	{
		List<TileInstance> neighbours = new List<TileInstance>();
		foreach (MapCoordinate step in new MapCoordinate[] { new MapCoordinate(1, 0), new MapCoordinate(-1, 0), new MapCoordinate(0, 1), new MapCoordinate(0, -1) })
		{
			TileInstance tile = GetTile(coord + step);
			if (tile != null)
			{
				neighbours.Add(tile);
			}
		}
		return neighbours;
	}

	/// <summary>
	/// The empty tiles (see IsTileEmpty) among the eight around coord, those along the axes first.
	/// </summary>
	public List<TileInstance> GetNeighbouringEmptyTiles(MapCoordinate coord)
	{
		return GetNeighbouringEmptyTiles(coord, 8);
	}

	/// <summary>
	/// At most count of the empty tiles around coord.
	/// </summary>
	public List<TileInstance> GetNeighbouringEmptyTiles(MapCoordinate coord, int count)
	{
		List<TileInstance> around = GetNeighbouringTiles(coord);
		foreach (MapCoordinate step in new MapCoordinate[] { new MapCoordinate(1, 1), new MapCoordinate(1, -1), new MapCoordinate(-1, 1), new MapCoordinate(-1, -1) })
		{
			TileInstance tile = GetTile(coord + step);
			if (tile != null)
			{
				around.Add(tile);
			}
		}
		return around.FindAll(IsTileEmpty).Take(count).ToList();
	}

	/// <summary>
	/// A tile is empty when it holds no placeable and its ground can be walked on.
	/// </summary>
	public bool IsTileEmpty(TileInstance tile)
	{
		return tile.placeableObjectInstance == null && (tile.GetMovementMask(false) & MovementMode.Walking) != 0;
	}

	/// <summary>
	/// True when no character stands on the tile and no placeable there blocks the way.
	/// </summary>
	public bool IsTileEmptyOfBlockables(TileInstance tile)
	{
		PlaceableObjectInstance placeable = tile.placeableObjectInstance;
		bool blocked = placeable != null && (placeable.BlockingPlaceable || (placeable.movementMask & MovementMode.Walking) == 0);
		return tile.characterOnTile == null && !blocked;
	}

	/// <summary>
	/// The living enemy at coord; for the player the follower is never returned.
	/// </summary>
	public EnemyInstance GetEnemy(MapCoordinate coord, bool isPlayer = false)
	{
		return enemyHandler.GetEnemy(coord, isPlayer);
	}

	/// <summary>
	/// Lists the placeable and puts it on its tile: the tile it is a child of, else the tile at its
	/// location, which it becomes a child of. It fills the extra tiles of a multi-tile placeable,
	/// and a placeable tagged Teleporter becomes the map's teleporter. Adding one twice changes
	/// nothing.
	/// </summary>
	public void AddPlaceableObject(PlaceableObjectInstance placeable)
	{
		if (!placeableObjects.Contains(placeable))
		{
			placeableObjects.Add(placeable);
		}

		LocatableObject locatable = placeable.GetComponent<LocatableObject>();
		TileInstance tile = placeable.transform.parent != null ? placeable.transform.parent.GetComponent<TileInstance>() : null;
		if (tile != null)
		{
			locatable.location = tile.coordinates;
		}
		else
		{
			tile = GetTile(locatable.location);
			if (tile != null)
			{
				placeable.transform.parent = tile.transform;
			}
		}

		placeable.tile = tile;
		if (tile != null)
		{
			tile.placeableObjectInstance = placeable;
			MultiTilePlaceableObjectInstance multiTile = placeable as MultiTilePlaceableObjectInstance;
			if (multiTile != null && multiTile.offsets != null)
			{
				foreach (MapCoordinate offset in multiTile.offsets)
				{
					TileInstance covered = GetTile(tile.coordinates + offset);
					if (covered != null)
					{
						covered.placeableObjectInstance = placeable;
					}
				}
			}
		}

		if (placeable.tag == "Teleporter")
		{
			teleporter = placeable.gameObject;
		}
	}

	/// <summary>
	/// A blast: fx on every tile within radius and damage of the given type to every character
	/// there.
	/// </summary>
	public void ExplodeArea(MapCoordinate centre, float radius, int damage, DamageType damageType, GameObject fx)
	{
		if (fx != null)
		{
			foreach (TileInstance tile in GetTilesWithinRadius(centre, radius))
			{
				Instantiate(fx, tile.transform.position + new Vector3(0, 0, -5), Quaternion.identity);
			}
		}

		foreach (BaseCharacterInstance character in GetCharactersWithinRadius(centre, radius))
		{
			AttackEvent attack = CombatManager.CalculateDamage(new AttackEvent(null, damage, damageType), character, true);
			character.SendMessage("TakeDamage", attack, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// A blast (see ExplodeArea) that also shatters the crumbling ground within radius: those
	/// tiles break away and whoever stands on them falls.
	/// </summary>
	public void ShatterArea(MapCoordinate centre, float radius, int damage, DamageType damageType, GameObject fx)
	{
		ExplodeArea(centre, radius, damage, damageType, fx);

		foreach (TileInstance tile in GetTilesWithinRadius(centre, radius))
		{
			if (tile.terrainData == null || !tile.terrainData.isCrumbleTile)
			{
				continue;
			}
			BaseCharacterInstance standing = tile.characterOnTile;
			tile.gameObject.SetActive(false);
			if (standing == null)
			{
				continue;
			}
			HeroInstance fallingHero = standing as HeroInstance;
			if (fallingHero != null)
			{
				fallingHero.StartCoroutine(fallingHero.Fall());
			}
			else
			{
				standing.SendMessage("Die", DeathType.Fall, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Sent once the scene is wired: every character is put on its tile and moved there.
	/// </summary>
	private void OnMapGenerated()
	{
		if (hero != null)
		{
			hero.GetComponent<LocatableObject>().PlaceOnMap();
		}
		if (enemyHandler != null)
		{
			foreach (EnemyInstance enemy in enemyHandler.enemies)
			{
				if (enemy != null)
				{
					enemy.GetComponent<LocatableObject>().PlaceOnMap();
				}
			}
		}
	}

	/// <summary>
	/// {theme : t, environment : e, tiles : [{location : (x;y), terrain : refID}, ...],
	/// placeables : [...]}; tiles that broke away are left out.
	/// </summary>
	public string SerializeToString()
	{
		string str = "{";
		str += "theme : " + theme + ", ";
		str += "environment : " + environment + ", ";
		List<string> tileEntries = new List<string>();
		foreach (TileInstance tile in tiles.Values)
		{
			if (tile != null && tile.gameObject.activeSelf)
			{
				tileEntries.Add("{location : " + tile.coordinates + ", terrain : " + tile.terrainData.refID + "}");
			}
		}
		str += "tiles : [" + string.Join(", ", tileEntries.ToArray()) + "], ";
		str += "placeables : [";
		foreach (PlaceableObjectInstance placeable in placeableObjects)
		{
			if (placeable != null)
			{
				str += placeable.SerializeToString() + ", ";
			}
		}
		str = str.TrimEnd(',', ' ');
		str += "]";
		str += "}";
		return str;
	}

	/// <summary>
	/// Builds a map from SerializeToString's text: a new Map prefab with its tiles made from the Tile
	/// prefab, its placeables and its theme.
	/// </summary>
	public static MapInstance DeserializeFromString(string serializedMap)
	{
		Dictionary<string, string> dict = JSONHelper.ConvertStringToDict(serializedMap);
		MapInstance map = ((GameObject)Instantiate(ResourceCache.GetMapPrefab())).GetComponent<MapInstance>();

		map.theme = dict["theme"].Trim();
		foreach (Object asset in Resources.LoadAll("Map/Themes", typeof(MapTheme)))
		{
			if (((MapTheme)asset).refID == map.theme)
			{
				map.themeAsset = (MapTheme)asset;
			}
		}
		map.environment = (Environment)System.Enum.Parse(typeof(Environment), dict["environment"].Trim());

		foreach (string serializedTile in JSONHelper.ConvertStringToList(dict["tiles"]))
		{
			Dictionary<string, string> tileDict = JSONHelper.ConvertStringToDict(serializedTile);
			map.CreateTile(MapCoordinate.FromString(tileDict["location"]), ResourceCache.GetTileData(tileDict["terrain"].Trim()), ResourceCache.GetTilePrefab());
		}

		foreach (string serializedPlaceable in JSONHelper.ConvertStringToList(dict["placeables"]))
		{
			PlaceableObjectInstance placeable = PlaceableObjectInstance.DeserializeFromString(serializedPlaceable);
			map.AddPlaceableObject(placeable);
			if (placeable.tile != null)
			{
				placeable.transform.localPosition = Vector3.zero;
			}
		}

		return map;
	}

	/// <summary>
	/// Starts map hiding: the view size is worked out and every tile hidden until
	/// updateVisibleObject shows the ones in view.
	/// </summary>
	public void setupMapHiding()
	{
		viewCentre = null;
		recalculateViewDistance();
		foreach (TileInstance tile in tiles.Values)
		{
			tile.SetVisible(false);
		}
		visibleTiles.Clear();
	}

	/// <summary>
	/// Works the view size out again from the screen size (a tile's size is added on each side),
	/// and refreshes the view.
	/// </summary>
	public void recalculateViewDistance()
	{
		MapRenderer mapRenderer = GetComponent<MapRenderer>();
		viewHalfWidth = Screen.width * 0.5f + mapRenderer.tileWidth;
		viewHalfHeight = Screen.height * 0.5f + mapRenderer.tileHeight;
		viewDistance = Mathf.CeilToInt(viewHalfWidth / mapRenderer.tileWidth + viewHalfHeight / mapRenderer.tileHeight);
		if (viewCentre != null)
		{
			updateVisibleObject(viewCentre, true);
		}
	}

	/// <summary>
	/// Centres the view on centre: tiles that came into view are shown, those that left it hidden.
	/// Nothing happens when the view is already there.
	/// </summary>
	public void updateVisibleObject(MapCoordinate centre)
	{
		updateVisibleObject(centre, false, false);
	}

	/// <summary>
	/// force: every tile in view is shown again even when the view has not moved.
	/// </summary>
	public void updateVisibleObject(MapCoordinate centre, bool force)
	{
		updateVisibleObject(centre, force, false);
	}

	/// <summary>
	/// wholeMap: every tile of the map is set shown or hidden, not only those around the old and
	/// the new view.
	/// </summary>
	public void updateVisibleObject(MapCoordinate centre, bool force, bool wholeMap)
	{
		if (!force && centre == viewCentre)
		{
			return;
		}
		viewCentre = centre;

		List<TileInstance> candidates = new List<TileInstance>();
		if (wholeMap)
		{
			candidates.AddRange(tiles.Values);
		}
		else
		{
			for (int dx = -viewDistance; dx <= viewDistance; dx++)
			{
				for (int dy = -viewDistance; dy <= viewDistance; dy++)
				{
					TileInstance tile;
					if (tiles.TryGetValue(new MapCoordinate(centre.x + dx, centre.y + dy), out tile))
					{
						candidates.Add(tile);
					}
				}
			}
		}

		HashSet<TileInstance> previous = new HashSet<TileInstance>(visibleTiles);
		visibleTiles = candidates.FindAll(tile => tile != null && IsInView(tile.coordinates, centre));
		HashSet<TileInstance> shown = new HashSet<TileInstance>(visibleTiles);

		foreach (TileInstance tile in wholeMap ? (IEnumerable<TileInstance>)tiles.Values : previous)
		{
			if (tile != null && !shown.Contains(tile))
			{
				tile.SetVisible(false);
			}
		}
		foreach (TileInstance tile in visibleTiles)
		{
			if (force || !previous.Contains(tile))
			{
				tile.SetVisible(true);
			}
		}
	}

	private bool IsInView(MapCoordinate coord, MapCoordinate centre)
	{
		MapRenderer mapRenderer = GetComponent<MapRenderer>();
		int dx = coord.x - centre.x;
		int dy = coord.y - centre.y;
		return Mathf.Abs((dx + dy) * mapRenderer.tileWidth * 0.5f) <= viewHalfWidth
			&& Mathf.Abs((dy - dx) * mapRenderer.tileHeight * 0.5f) <= viewHalfHeight;
	}

	private static int SquaredDistance(MapCoordinate a, MapCoordinate b)
	{
		return (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y);
	}
}

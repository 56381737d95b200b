using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The fog over the map (the Fog prefab, tag Fog): one FogInstance per tile, lifted around the
/// hero as it sees the map. Seen tiles are revealed; the ring just beyond is half fog.
/// </summary>
[AddComponentMenu("Shattered Planet/Map/Fog System")]
public class FogSystem : MonoBehaviour
{
	[HideInInspector]
	public MapInstance mapInstance;
	[HideInInspector]
	public MapRenderer mapRenderer;

	public Dictionary<MapCoordinate, FogInstance> fogTiles;

	private void Awake()
	{
		fogTiles = new Dictionary<MapCoordinate, FogInstance>();
	}

	/// <summary>
	/// Adds full fog over every tile of the map that has none yet; fog already there keeps its
	/// state.
	/// </summary>
	public void GenerateFog()
	{
		foreach (TileInstance tile in mapInstance.Tiles)
		{
			if (!fogTiles.ContainsKey(tile.coordinates))
			{
				AddFogTile(tile.coordinates);
			}
		}
	}

	/// <summary>
	/// Puts every fog tile over its map tile and shows its state.
	/// </summary>
	public void DrawFog()
	{
		foreach (FogInstance fogTile in fogTiles.Values)
		{
			DrawFogTile(fogTile);
		}
	}

	/// <summary>
	/// True under full or half fog.
	/// </summary>
	public bool IsFogAtCoordinate(MapCoordinate coord)
	{
		FogInstance fogTile = GetFogTile(coord);
		return fogTile != null && !fogTile.revealed;
	}

	/// <summary>
	/// True under full fog only.
	/// </summary>
	public bool IsTotallyFoggedAtCoordinate(MapCoordinate coord)
	{
		FogInstance fogTile = GetFogTile(coord);
		return fogTile != null && !fogTile.revealed && !fogTile.halfFog;
	}

	/// <summary>
	/// Null where there is no fog tile.
	/// </summary>
	public FogInstance GetFogTile(MapCoordinate coord)
	{
		FogInstance fogTile;
		return fogTiles.TryGetValue(coord, out fogTile) ? fogTile : null;
	}

	/// <summary>
	/// Reveals the fog no farther than range from centre (straight-line distance) and turns the
	/// full fog within one more tile into half fog.
	/// </summary>
	public void InstantScanFog(MapCoordinate centre, float range)
	{
		int reach = Mathf.FloorToInt(range) + 1;
		for (int dx = -reach; dx <= reach; dx++)
		{
			for (int dy = -reach; dy <= reach; dy++)
			{
				FogInstance fogTile = GetFogTile(new MapCoordinate(centre.x + dx, centre.y + dy));
				if (fogTile == null || fogTile.revealed)
				{
					continue;
				}
				int squaredDistance = dx * dx + dy * dy;
				if (squaredDistance <= range * range)
				{
					fogTile.revealed = true;
					fogTile.halfFog = false;
				}
				else if (squaredDistance <= (range + 1) * (range + 1))
				{
					fogTile.halfFog = true;
				}
				else
				{
					continue;
				}
				DrawFogTile(fogTile);
			}
		}
	}

	/// <summary>
	/// {revealed : [(x;y), ...], halfFog : [...], fogged : [...]}: the coordinates of every fog
	/// tile by state.
	/// </summary>
	public string SerializeToString()
	{
		List<string> revealed = new List<string>();
		List<string> halfFog = new List<string>();
		List<string> fogged = new List<string>();
		foreach (FogInstance fogTile in fogTiles.Values)
		{
			if (fogTile.revealed)
			{
				revealed.Add(fogTile.coordinates.ToString());
			}
			else if (fogTile.halfFog)
			{
				halfFog.Add(fogTile.coordinates.ToString());
			}
			else
			{
				fogged.Add(fogTile.coordinates.ToString());
			}
		}
		return "{revealed : [" + string.Join(", ", revealed.ToArray()) + "], halfFog : [" + string.Join(", ", halfFog.ToArray()) + "], fogged : [" + string.Join(", ", fogged.ToArray()) + "]}";
	}

	/// <summary>
	/// Builds a fog from SerializeToString's text (a new Fog prefab); mapInstance and mapRenderer
	/// are set by the caller before DrawFog.
	/// </summary>
	public static FogSystem DeserializeFromString(string serializedFog)
	{
		FogSystem fog = ((GameObject)Instantiate(ResourceCache.GetFogPrefab())).GetComponent<FogSystem>();
		Dictionary<string, string> dict = JSONHelper.ConvertStringToDict(serializedFog);
		foreach (string coord in JSONHelper.ConvertStringToList(dict["revealed"]))
		{
			fog.AddFogTile(MapCoordinate.FromString(coord)).revealed = true;
		}
		foreach (string coord in JSONHelper.ConvertStringToList(dict["halfFog"]))
		{
			fog.AddFogTile(MapCoordinate.FromString(coord)).halfFog = true;
		}
		foreach (string coord in JSONHelper.ConvertStringToList(dict["fogged"]))
		{
			fog.AddFogTile(MapCoordinate.FromString(coord));
		}
		return fog;
	}

	private FogInstance AddFogTile(MapCoordinate coord)
	{
		GameObject fogObject = (GameObject)Instantiate(ResourceCache.GetFogTilePrefab());
		fogObject.name = "Fog " + coord;
		fogObject.transform.parent = transform;
		FogInstance fogTile = fogObject.GetComponent<FogInstance>();
		fogTile.coordinates = coord;
		fogTiles[coord] = fogTile;
		return fogTile;
	}

	/// <summary>
	/// Fog sits well in front of the tile so it covers what stands there.
	/// </summary>
	private void DrawFogTile(FogInstance fogTile)
	{
		if (mapRenderer != null)
		{
			fogTile.transform.position = mapRenderer.ConvertToRealPosition(fogTile.coordinates) + new Vector3(0, 0, -40);
		}
		fogTile.Refresh();
	}
}

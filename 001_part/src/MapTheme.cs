using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A kind of level (a biome): how it shows in the data log and plays its music, and what the
/// MapGenerator builds for it: the size and rooms of the map, its ground, its placeables (the
/// teleporter among them) and its enemies. Placeables and enemies are named by refID.
/// </summary>
public class MapTheme : ScriptableObject
{
	public string refID;
	public bool isShippable;
	public int dataLogRating;
	public string dataLogSpriteName;
	/// <summary>
	/// Music keyword: grass, desert, winter, int or special.
	/// </summary>
	public string musicName;
	public Environment environment;

	/// <summary>
	/// The map is built inside a mapWidth by mapHeight grid out of up to roomCount rooms, each
	/// side between minRoomSize and maxRoomSize tiles, joined by corridors.
	/// </summary>
	public int mapWidth = 40;
	public int mapHeight = 40;
	public int roomCount = 8;
	public int minRoomSize = 4;
	public int maxRoomSize = 8;

	/// <summary>
	/// Ground for every tile, one picked at random per tile.
	/// </summary>
	public List<TerrainData> floorTerrains = new List<TerrainData>();

	/// <summary>
	/// The placeable put in the room farthest from the hero's start.
	/// </summary>
	public string teleporter;
	/// <summary>
	/// Placed once each.
	/// </summary>
	public List<string> requiredPlaceables = new List<string>();
	/// <summary>
	/// Between minPlaceables and maxPlaceables more, each picked at random from the list.
	/// </summary>
	public List<string> placeables = new List<string>();
	public int minPlaceables;
	public int maxPlaceables;

	/// <summary>
	/// Placed once each.
	/// </summary>
	public List<string> requiredEnemies = new List<string>();
	/// <summary>
	/// Between minEnemies and maxEnemies more, each picked at random from the list.
	/// </summary>
	public List<string> enemies = new List<string>();
	public int minEnemies;
	public int maxEnemies;
}

/*
 * Exercises the map layer directly, without opening a scene. It checks coordinate text, distance
 * measures, A* pathing on a small hand-built strip, save-and-reload of a generated map, and seeded
 * generation. WalkerOnStrip and GenerateLevel each build a map from the resource cache's prefabs;
 * GenerateLevel also builds the enemy handler, the hero, the generator and a tagged SceneLoader,
 * and seeds SceneLoader.Rnd before generating. GeneratedText resets the engine before each
 * generation, so each seed's level is built in a scene of its own and then turned into text for
 * comparison.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The map layer: coordinates, A* paths, the map's saved text and seeded generation, built from the map assets.</summary>
public class MapTests
{
	[Fact]
	public void CoordinateTextRoundTripsInsideBraceText()
	{
		TestHome.Fresh();
		EngineHost.Reset();
		MapCoordinate coord = new MapCoordinate(-3, 12);

		// The coordinates are written into brace text both as a value and inside a list, so the
		// parsing must keep each coordinate's text whole even though the list itself is split on
		// commas.
		Dictionary<string, string> dict = JSONHelper.ConvertStringToDict("{location : " + coord + ", path : [" + coord + ", " + new MapCoordinate(0, -1) + "], refID : x}");

		Assert.Equal(coord, MapCoordinate.FromString(dict["location"]));
		Assert.Equal(new[] { coord, new MapCoordinate(0, -1) }, JSONHelper.ConvertStringToList(dict["path"]).Select(MapCoordinate.FromString));
		Assert.Equal("x", dict["refID"]);
	}

	[Fact]
	public void ManhattanCountsAxisStepsAndChebyshevTheLargerAxis()
	{
		TestHome.Fresh();
		EngineHost.Reset();
		MapCoordinate a = new MapCoordinate(1, 1);
		MapCoordinate b = new MapCoordinate(3, -2);

		// From (1,1) to (3,-2) the steps are 2 along x and 3 along y, so the Manhattan distance is
		// 2 + 3 = 5 in either direction, and the Chebyshev distance is the larger of the two, 3.
		Assert.Equal(5, a.CalculateManhattanDistanceBetweenCoordinates(b));
		Assert.Equal(5, MapCoordinate.CalculateManhattanDistanceBetweenCoordinates(b, a));
		Assert.Equal(3, a.CalculateChebyshevDistanceBetweenCoordinates(b));
	}

	[Fact]
	public void AStarGoesAroundABlockedTileByTheShortestPath()
	{
		TestHome.Fresh();
		EngineHost.Reset();
		MovingObject walker = WalkerOnStrip(new MapCoordinate(2, 1));

		// The path search runs as a coroutine, so one Step is needed before walker.path is read.
		walker.StartCoroutine(walker.GetPathUsingAStar(new MapCoordinate(4, 1), false));
		EngineHost.Step();

		// Going from (0,1) to (4,1) around the water at (2,1) takes six moves, for example (1,1),
		// (1,0), (2,0), (3,0), (3,1), (4,1). The path holds the moves but not the start tile,
		// which is why the step check below begins from (0,1).
		Assert.Equal(6, walker.path.Count);
		Assert.Equal(new MapCoordinate(4, 1), walker.path.Last());
		Assert.DoesNotContain(new MapCoordinate(2, 1), walker.path);
		MapCoordinate previous = new MapCoordinate(0, 1);
		foreach (MapCoordinate step in walker.path)
		{
			Assert.Equal(1, step.CalculateManhattanDistanceBetweenCoordinates(previous));
			previous = step;
		}
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void AStarGivesAnEmptyPathWhenTheGoalIsWalledOff()
	{
		TestHome.Fresh();
		EngineHost.Reset();
		// Water at (3,1), (4,0) and (4,2) blocks every neighbour of (4,1) inside the strip, and x
		// = 5 lies outside the map, so the goal cannot be reached.
		MovingObject walker = WalkerOnStrip(new MapCoordinate(3, 1), new MapCoordinate(4, 0), new MapCoordinate(4, 2));

		walker.StartCoroutine(walker.GetPathUsingAStar(new MapCoordinate(4, 1), false));
		EngineHost.Step();

		Assert.Empty(walker.path);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void SavedMapReadsBackWithTheSameTilesPlaceablesAndTheme()
	{
		TestHome.Fresh();
		EngineHost.Reset();
		MapInstance map = GenerateLevel(11);
		Dictionary<MapCoordinate, string> tiles = map.Tiles.ToDictionary(tile => tile.coordinates, tile => tile.terrainData.refID);
		List<string> placeables = map.placeableObjects.Select(p => p.refID + p.GetComponent<LocatableObject>().location).ToList();
		// The map's own saved text is taken before the original is destroyed. The check lists of
		// tiles and placeables are built first, for the same reason.
		string saved = map.SerializeToString();
		// DestroyImmediate removes the original map at once rather than at the end of the frame,
		// so the map read back is the only map present.
		Object.DestroyImmediate(map.gameObject);

		MapInstance loaded = MapInstance.DeserializeFromString(saved);

		Assert.Equal(tiles, loaded.Tiles.ToDictionary(tile => tile.coordinates, tile => tile.terrainData.refID));
		Assert.Equal(placeables, loaded.placeableObjects.Select(p => p.refID + p.GetComponent<LocatableObject>().location).ToList());
		// The teleporter must be both the first placeable read back and the placeable recorded on
		// its own tile, so the reload links objects and tiles as well as recreating them.
		Assert.Same(loaded.placeableObjects[0].gameObject, loaded.teleporter);
		Assert.Same(loaded.teleporter.GetComponent<PlaceableObjectInstance>(), loaded.GetTile(loaded.teleporter.GetComponent<LocatableObject>().location).placeableObjectInstance);
		Assert.Equal("Theme_Grass", loaded.theme);
		Assert.Same(Resources.Load("Map/Themes/Theme_Grass"), loaded.themeAsset);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void TheSameSeedGeneratesTheSameMap()
	{
		TestHome.Fresh();
		EngineHost.Reset();

		string first = GeneratedText(5003);
		string again = GeneratedText(5003);
		// The third map uses a neighbouring seed, to show that the seed actually changes the
		// output rather than being ignored.
		string other = GeneratedText(5004);

		Assert.Equal(first, again);
		Assert.NotEqual(first, other);
	}

	/// <summary>
	/// A map of 5 by 3 grass tiles, (0,0) to (4,2), with water on the blocked coordinates, and a
	/// walker at (0,1).
	/// </summary>
	static MovingObject WalkerOnStrip(params MapCoordinate[] blocked)
	{
		new GameObject("ResourceCache").AddComponent<ResourceCache>();
		MapInstance map = ((GameObject)Object.Instantiate(ResourceCache.GetMapPrefab())).GetComponent<MapInstance>();
		for (int x = 0; x <= 4; x++)
		{
			for (int y = 0; y <= 2; y++)
			{
				MapCoordinate coord = new MapCoordinate(x, y);
				// Every coordinate in the 5 by 3 rectangle gets a tile, and the blocked ones get
				// water instead of grass, so there are no gaps for the path search to fall into.
				map.CreateTile(coord, ResourceCache.GetTileData(blocked.Contains(coord) ? "Water" : "Grass"), ResourceCache.GetTilePrefab());
			}
		}
		MovingObject walker = new GameObject("Walker").AddComponent<MovingObject>();
		walker.GetComponent<LocatableObject>().location = new MapCoordinate(0, 1);
		return walker;
	}

	/// <summary>
	/// A new level's map from the theme selector's theme for depth 1, generated as SceneLoader
	/// does after seeding SceneLoader.Rnd.
	/// </summary>
	static MapInstance GenerateLevel(int seed)
	{
		new GameObject("ResourceCache").AddComponent<ResourceCache>();
		MapInstance map = ((GameObject)Object.Instantiate(ResourceCache.GetMapPrefab())).GetComponent<MapInstance>();
		EnemyHandler enemies = ((GameObject)Object.Instantiate(ResourceCache.GetEnemyHandlerPrefab())).GetComponent<EnemyHandler>();
		HeroInstance hero = ((GameObject)Object.Instantiate(ResourceCache.GetHeroPrefab())).GetComponent<HeroInstance>();
		MapGenerator generator = new GameObject("MapGenerator").AddComponent<MapGenerator>();
		// The level's shop keeper looks up the SceneLoader as it wakes.
		GameObject loader = new GameObject("SceneLoader");
		// The tag is set before the SceneLoader component is added, and before generation, so it
		// can be found by tag while the level's objects are created.
		loader.tag = "SceneLoader";
		loader.AddComponent<SceneLoader>();
		map.enemyHandler = enemies;
		map.hero = hero;

		// Rnd is replaced right before GenerateMap, so every random draw made during generation
		// comes from this seed alone.
		SceneLoader.Rnd = new System.Random(seed);
		// Depth 1 is passed to the theme selector, which is why the reloaded map is expected to
		// carry Theme_Grass.
		generator.GenerateMap(map, enemies, hero, Resources.Load<MapThemeSelector>("Map/ThemeSelector").GetTheme(1), ResourceCache.GetTilePrefab());
		return map;
	}

	/// <summary>The generated level (map, enemies, hero's start) as text, each in a scene of its own.</summary>
	static string GeneratedText(int seed)
	{
		EngineHost.Reset();
		MapInstance map = GenerateLevel(seed);
		// The map text, the enemy handler's text and the hero's start location are joined, so a
		// change in any of the three shows up in the comparison.
		string text = map.SerializeToString() + map.enemyHandler.SerializeToString() + map.hero.GetComponent<LocatableObject>().location;
		Assert.NotEmpty(map.enemyHandler.enemies);
		Assert.NotNull(map.teleporter);
		Assert.Equal(0, EngineHost.ErrorCount);
		return text;
	}
}

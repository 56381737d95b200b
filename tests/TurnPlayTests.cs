using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 5 to 8: turns played as a player plays them, by clicks on the map of an open level that
/// reach the hero's InputHandler, then frames.
/// </summary>
public class TurnPlayTests
{
	/// <summary>
	/// A fresh home past the tutorial (with a saved run when heroSave is given), the scene opened and
	/// its start run; returns the Personal save folder.
	/// </summary>
	static string OpenLevel(string scene, string heroSave = null)
	{
		string saves = TestHome.PastTutorial();
		Time.timeScale = 1f;
		if (heroSave != null)
			File.WriteAllText(Path.Combine(saves, HeroInstance.heroSaveFileName), StringCipher.Encrypt(heroSave, "elephant"));
		Scenes.Open(scene);
		EngineHost.Run(1f);
		return saves;
	}

	static HeroInstance Hero()
	{
		return GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
	}

	static MapInstance Map()
	{
		return GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
	}

	static MapCoordinate Location(Component character)
	{
		return character.GetComponent<LocatableObject>().location;
	}

	/// <summary>The player's click on a map tile, as the mouse delivers it to the hero's input handler.</summary>
	static void Click(MapCoordinate coord)
	{
		Hero().transform.Find("Map Camera").GetComponent<InputHandler>().OnMapClicked(coord);
	}

	/// <summary>A left click of the mouse on a tile, seen through the map camera that keeps the hero at the screen's centre.</summary>
	static void MouseClick(MapCoordinate coord)
	{
		Vector3 offset = Map().GetComponent<MapRenderer>().ConvertToRealPosition(coord) - Hero().transform.position;
		EngineHost.SetMouse(new Vector3(Screen.width / 2f + offset.x, Screen.height / 2f + offset.y, 0), true);
		EngineHost.Step();
		EngineHost.SetMouse(Input.mousePosition, false);
	}

	/// <summary>Walking steps from start to every tile the hero can reach over empty floor.</summary>
	static Dictionary<MapCoordinate, int> Steps(MapInstance map, MapCoordinate start)
	{
		Dictionary<MapCoordinate, int> steps = new Dictionary<MapCoordinate, int> { { start, 0 } };
		Queue<MapCoordinate> open = new Queue<MapCoordinate>();
		open.Enqueue(start);
		while (open.Count > 0)
		{
			MapCoordinate at = open.Dequeue();
			foreach (TileInstance next in map.GetNeighbouringTiles(at))
			{
				if (!steps.ContainsKey(next.coordinates) && next.characterOnTile == null && next.placeableObjectInstance == null
					&& (next.GetMovementMask(true) & MovementMode.Walking) != MovementMode.None)
				{
					steps[next.coordinates] = steps[at] + 1;
					open.Enqueue(next.coordinates);
				}
			}
		}
		return steps;
	}

	[Fact]
	public void AClickOnATileWalksTheHeroThereOneTileATurnAndAClickOnWaterShowsTheBlockedMarker()
	{
		// The tutorial map: the hero at (2;2), a crawler at (11;3), water at (4;4).
		OpenLevel("tutoriallevel");
		MapInstance map = Map();
		HeroInstance hero = Hero();
		EnemyInstance crawler = map.enemyHandler.enemies[0];
		MapCoordinate start = Location(hero);
		MapCoordinate crawlerStart = Location(crawler);
		MapCoordinate goal = new MapCoordinate(8, 2);
		Assert.Equal(6, Steps(map, start)[goal]);
		List<TileInstance> aroundGoal = map.GetTilesWithinRadius(goal, 2);
		Assert.Contains(aroundGoal, tile => map.fog.IsFogAtCoordinate(tile.coordinates));

		// The hero's start tile has hurt him and shaken the screen: the camera is centred on him all the same.
		Assert.True(hero.Health < hero.MaxHealth);
		MouseClick(goal);
		List<MapCoordinate> walked = new List<MapCoordinate> { start };
		for (int frame = 0; frame < 300 && Location(hero) != goal; frame++)
		{
			EngineHost.Step();
			if (Location(hero) != walked[walked.Count - 1])
				walked.Add(Location(hero));
		}
		EngineHost.Run(0.5f);

		Assert.Equal(goal, Location(hero));
		Assert.Equal(7, walked.Count);
		for (int i = 1; i < walked.Count; i++)
			Assert.Equal(1, walked[i].CalculateManhattanDistanceBetweenCoordinates(walked[i - 1]));
		Assert.DoesNotContain(aroundGoal, tile => map.fog.IsFogAtCoordinate(tile.coordinates));
		// The crawler took its turns: it wandered, or it saw the hero arrive within its sight.
		Assert.True(Location(crawler) != crawlerStart || crawler.aiState == EnemyAIState.Alert);
		Assert.Equal(0, EngineHost.ErrorCount);

		// No path leads onto water.
		MapCoordinate water = new MapCoordinate(4, 4);
		Assert.Equal("Water", map.GetTile(water).terrainData.refID);
		Click(water);
		EngineHost.Run(1f);
		GameObject marker = GameObject.Find("PathBlocked(Clone)");
		Assert.NotNull(marker);
		Assert.Equal(map.GetComponent<MapRenderer>().ConvertToRealPosition(water), marker.transform.position);
		Assert.Equal(goal, Location(hero));
		Assert.Empty(EngineHost.Log.FindAll(line => line.StartsWith("[error]")));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void ClicksOnAnEnemyWalkToItAndHitUntilItDiesDropsItsLootAndIsLoggedWhileItChasesAndHitsBack()
	{
		OpenLevel("level");
		MapInstance map = Map();
		HeroInstance hero = Hero();
		EnemyInstance enemy = map.enemyHandler.enemies.Find(e => e.refID == "enemy_crawler");
		int heroHealth = hero.health;
		int defence = enemy.defense;
		List<int> enemyHealth = new List<int> { enemy.health };
		List<MapCoordinate> enemyPlaces = new List<MapCoordinate> { Location(enemy) };
		bool chased = false;
		TurnHandler turns = hero.turnHandler;

		// The player clicks the enemy whenever the hero stands idle, until it falls.
		for (int frame = 0; frame < 3000 && enemy.aiState != EnemyAIState.Dead; frame++)
		{
			if (!turns.turnStillProcessing && hero.actionType == HeroActionType.None)
				Click(Location(enemy));
			EngineHost.Step();
			if (enemy.health != enemyHealth[enemyHealth.Count - 1])
				enemyHealth.Add(enemy.health);
			if (Location(enemy) != enemyPlaces[enemyPlaces.Count - 1])
			{
				chased |= enemy.aiState == EnemyAIState.Alert && Location(enemy).CalculateManhattanDistanceBetweenCoordinates(Location(hero))
					< enemyPlaces[enemyPlaces.Count - 1].CalculateManhattanDistanceBetweenCoordinates(Location(hero));
				enemyPlaces.Add(Location(enemy));
			}
		}
		MapCoordinate fallen = Location(enemy);
		EngineHost.Run(2f);

		// Each hit that lands takes half the strength plus the weapon's roll, less the defence,
		// doubled on a critical; the killing blow may find less health left.
		float least = hero.TotalStrength / 2f + hero.minDamage - defence;
		float most = 2 * System.MathF.Ceiling(hero.TotalStrength / 2f + hero.maxDamage);
		for (int hit = 1; hit < enemyHealth.Count; hit++)
		{
			int loss = enemyHealth[hit - 1] - enemyHealth[hit];
			Assert.True(loss <= most);
			Assert.True(loss >= least || hit == enemyHealth.Count - 1);
		}
		Assert.Equal(0, enemyHealth[enemyHealth.Count - 1]);
		Assert.True(enemy == null);
		Assert.True(chased);
		Assert.True(hero.health < heroHealth);

		// The loot table's scrap and juice lie on free tiles at and around the place it fell.
		List<ItemPlaceable> loot = new List<ItemPlaceable>();
		foreach (TileInstance tile in map.GetTilesWithinRadius(fallen, 1.5f))
		{
			if (tile.placeableObjectInstance != null && tile.placeableObjectInstance.GetComponent<ItemPlaceable>() != null)
				loot.Add(tile.placeableObjectInstance.GetComponent<ItemPlaceable>());
		}
		Assert.Contains(loot, drop => drop.item.itemData.refID == "item_scrap_small" && drop.name == "Scrap(Clone)");
		Assert.Contains(loot, drop => drop.item.itemData.refID == "item_juice" && drop.name == "Item(Clone)");

		Assert.NotEqual(DataLogEntry.DataEntryStatus.undiscovered, DataLogManager.enemyList.Find(entry => entry.refID == "enemy_crawler").status);

		// An enemy burnt to death stays in its flames for their second before it is gone.
		EnemyInstance burnt = map.enemyHandler.enemies.Find(e => e != null && e.aiState != EnemyAIState.Dead);
		burnt.SendMessage("TakeDamage", new AttackEvent(hero.gameObject, burnt.Health, DamageType.Heat, false));
		EngineHost.Run(0.5f);
		Assert.True(burnt != null);
		EngineHost.Run(1f);
		Assert.True(burnt == null);
		Assert.Empty(EngineHost.Log.FindAll(line => line.StartsWith("[error]")));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	/// <summary>A saved run at depth 5 with the hero nearly spent and no weapon.</summary>
	const string WoundedHeroAtDepth5 = "{hero : {skin : HeroRig, location : (0;0), levelDepth : 5, health : 3, totalTiles : 0, tempStrength : 0, tempWits : 0, tempFate : 0, buffs : [], inventory : [], discoveredItems : []}}";

	[Fact]
	public void AHeroKilledInAFightIsRewardedLosesTheRunKeepsStoredItemsAndGoesBackToTheHubFromTheObituary()
	{
		string saves = OpenLevel("level", WoundedHeroAtDepth5);
		HeroInstance hero = Hero();
		EnemyInstance brute = Map().enemyHandler.enemies.Find(e => e.refID == "enemy_brute");
		// Items the hero's class has sent to the ship during the run.
		hero.classData.storeItemOnShipAbility = true;
		ItemInstance stored = new ItemInstance();
		stored.itemData = (ItemData)Resources.Load("Items/Consumables/item_juice");
		stored.amount = 1;
		hero.saveToMetaInventoryItems.Add(stored);
		int crystals = hero.Crystal;

		// The player leads the wounded hero against the brute; whichever enemy reaches him deals the last blow.
		for (int frame = 0; frame < 3000 && !hero.isDead; frame++)
		{
			if (!hero.turnHandler.turnStillProcessing && hero.actionType == HeroActionType.None)
				Click(Location(brute));
			EngineHost.Step();
		}
		Assert.True(hero.isDead);
		Assert.True(hero.health <= 0);
		Assert.Equal("Enemy", hero.lastAttacker.tag);
		Assert.False(File.Exists(Path.Combine(saves, HeroInstance.heroSaveFileName)));
		Assert.Contains(GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>().metaInventory, item => item == stored);

		// The obituary follows a second of the slowed-down death.
		EngineHost.Run(3f);
		GameObject obituary = GameObject.Find("UI Root (2D)(Clone)/Camera/Anchor (Center)/Death Panel");
		Assert.NotNull(obituary);
		Assert.Equal("7", obituary.transform.Find("Crystals").GetComponent<UILabel>().text);
		Assert.Equal(crystals + 7, hero.Crystal);
		Assert.Contains("crystal : " + (crystals + 7), StringCipher.Decrypt(File.ReadAllText(Path.Combine(saves, DataLogManager.SaveFileName)), "elephant"));

		EngineHost.Click(obituary.transform.Find("Return Button").gameObject);
		EngineHost.Step();
		Assert.Equal("hubloadscreen", EngineHost.LoadedScenes[1]);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(EngineHost.Log.FindAll(line => line.StartsWith("[error]")));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	/// <summary>The results screen's onward button, once its show has run.</summary>
	static GameObject OnwardButton()
	{
		return GameObject.Find("LevelEndUI(Clone)/Camera/Anchor (Center)/Window/Onward");
	}

	[Fact]
	public void UsingTheTeleporterWithAPupSavesTheDeeperRunShowsTheResultsAndTheOnwardButtonLoadsTheNextLevel()
	{
		string saves = OpenLevel("level", "{hero : {skin : HeroRig, location : (0;0), levelDepth : 1, health : 100, totalTiles : 0, tempStrength : 0, tempWits : 0, tempFate : 0, buffs : [], inventory : [], discoveredItems : [], "
			+ "companion : {name : Pup, enemyName : Pup, distanceFound : 1, distanceTravelledTogether : 0}}}");
		HeroInstance hero = Hero();
		MapCoordinate teleporter = Location(Map().teleporter.transform);

		// The player clicks the teleporter whenever the hero stands idle (enemies on
		// the way may stop him; a teleporter first seen in fog is walked onto, then clicked underfoot).
		for (int frame = 0; frame < 9000 && GameObject.Find("LevelEndUI(Clone)") == null; frame++)
		{
			if (!hero.turnHandler.turnStillProcessing && hero.actionType == HeroActionType.None)
				Click(teleporter);
			EngineHost.Step();
		}
		Assert.NotNull(GameObject.Find("LevelEndUI(Clone)"));
		Assert.Equal(2, hero.levelDepth);
		Assert.Contains("levelDepth : 2", StringCipher.Decrypt(File.ReadAllText(Path.Combine(saves, HeroInstance.heroSaveFileName)), "elephant"));
		Assert.True(File.Exists(Path.Combine(saves, SceneLoader.globalDataFileName)));

		EngineHost.Run(3f);
		Assert.Equal("Distance travelled: 1", GameObject.Find("LevelEndUI(Clone)/Camera/Anchor (Center)/Window/Distance").GetComponent<UILabel>().text);
		Assert.True(hero.discoveredTiles > 0);
		Assert.Equal("Explored: " + hero.discoveredTiles + "m²", GameObject.Find("LevelEndUI(Clone)/Camera/Anchor (Center)/Window/Explored").GetComponent<UILabel>().text);
		Assert.Equal("Pup", GameObject.Find("LevelEndUI(Clone)/Camera/Anchor (Center)/Window/CompanionPanel/Name").GetComponent<UILabel>().text);
		EngineHost.Click(OnwardButton());
		EngineHost.Run(2f);
		Assert.Equal(new List<string> { "level", "loadscreen", "level" }, EngineHost.LoadedScenes);
		Assert.Equal(2, Hero().levelDepth);
		Assert.Equal(hero.discoveredTiles, Hero().totalTiles);
		Assert.Equal("Pup", Hero().companion.name);
		// The teleport played backwards brings the arrived hero in: drawn above and clear at first, then in place.
		SmoothMoves.BoneAnimation body = Hero().GetComponentInChildren<SmoothMoves.BoneAnimation>();
		Hero().SendMessage("PlayTeleportAnimation", false);
		Assert.True(body.mMeshColor.a < 0.5f && body.transform.localPosition.y > 50f);
		EngineHost.Run(1f);
		Assert.True(body.mMeshColor.a > 0.9f && body.transform.localPosition.y < 10f);
		Assert.Empty(EngineHost.Log.FindAll(line => line.StartsWith("[error]")));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void JumpingOffTheEdgeAfterTheQuestionFallsToTheNextLevelWithTheFallDamage()
	{
		OpenLevel("level");
		MapInstance map = Map();
		HeroInstance hero = Hero();
		// The nearest floor at the map's edge, and the empty space beyond it.
		MapCoordinate edge = null;
		MapCoordinate beyond = null;
		int nearest = int.MaxValue;
		MapCoordinate[] sides = { new MapCoordinate(1, 0), new MapCoordinate(-1, 0), new MapCoordinate(0, 1), new MapCoordinate(0, -1) };
		foreach (KeyValuePair<MapCoordinate, int> tile in Steps(map, Location(hero)))
		{
			foreach (MapCoordinate side in sides)
			{
				if (map.GetTile(tile.Key + side) == null && tile.Value < nearest)
				{
					edge = tile.Key;
					beyond = tile.Key + side;
					nearest = tile.Value;
				}
			}
		}
		Click(edge);
		for (int frame = 0; frame < 600 && (Location(hero) != edge || hero.turnHandler.turnStillProcessing); frame++)
			EngineHost.Step();
		EngineHost.Run(0.5f);

		Click(beyond);
		EngineHost.Step();
		GameObject question = GameObject.Find("UI Root (2D)(Clone)/Camera/Anchor (Center)/Question Panel");
		Assert.NotNull(question);
		Assert.Equal("Jump over the edge? The fall will hurt.", question.transform.Find("Question").GetComponent<UILabel>().text);
		int health = hero.health;
		EngineHost.Click(question.transform.Find("Yes").gameObject);
		for (int frame = 0; frame < 600 && OnwardButton() == null; frame++)
			EngineHost.Step();
		Assert.True(hero.isFalling);
		Assert.Equal(2, hero.levelDepth);
		Assert.Equal(health, hero.health);

		EngineHost.Click(OnwardButton());
		EngineHost.Run(2f);
		Assert.Equal(new List<string> { "level", "loadscreen", "level" }, EngineHost.LoadedScenes);
		Assert.False(Hero().isFalling);
		Assert.True(Hero().health <= health - 75);
		Assert.Empty(EngineHost.Log.FindAll(line => line.StartsWith("[error]")));
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}

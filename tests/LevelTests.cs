/*
 * Opens the level scene twice over a prepared home and checks what a new level holds. BootedHome
 * writes a boot save past the tutorial through TestHome and then stamps a daily seed into it. The
 * first test checks the generated map, the hero's start tile, the fog, the enemies, the shop and
 * the hero's save. The second test opens a daily-challenge level twice and compares a text listing
 * of the map and characters from each opening.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Job 3: a new level started by SceneLoader, opened through the example's scene table.</summary>
public class LevelTests
{
	/// <summary>
	/// A fresh home with the save folders the boot makes (Personal is $HOME/Documents) and a boot
	/// save past the tutorial; returns the Personal save folder.
	/// </summary>
	static string BootedHome(string missionIndex, int dailySeed)
	{
		string saves = TestHome.PastTutorial(missionIndex);
		// The boot save written by TestHome.PastTutorial is loaded before the seed is set, so
		// saving again keeps its tutorial flags and mission index and only the seed changes.
		BootSaveData save = new BootSaveData();
		save.Load();
		save.dailyChallengeSeed = dailySeed;
		save.Save();
		return saves;
	}

	[Fact]
	public void ANewLevelIsGeneratedWithTheHeroEnemiesFogAndShopAndTheHeroSaved()
	{
		// The empty mission index and seed 0 give an ordinary run rather than a daily challenge.
		string saves = BootedHome(string.Empty, 0);
		Scenes.Open("level");
		// One second of frames lets the scene's start-up finish generating the level before any
		// object is looked up.
		EngineHost.Run(1f);

		MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		MapCoordinate start = hero.GetComponent<LocatableObject>().location;
		TileInstance startTile = map.GetTile(start);
		Assert.True(map.Tiles.Count > 20);
		Assert.Equal("Theme_Grass", map.theme);
		Assert.Same(hero, startTile.characterOnTile);
		// The mask is masked with Walking and compared with None, so the test passes whenever the
		// start tile allows walking, whatever other modes it also allows.
		Assert.NotEqual(MovementMode.None, startTile.GetMovementMask(true) & MovementMode.Walking);
		Assert.True(startTile.blight != null && startTile.blight.isOrigin);
		// Every tile within two of the start must be clear of fog, and at least one tile elsewhere
		// must still be wholly fogged, so the fog was revealed only around the hero.
		foreach (TileInstance tile in map.GetTilesWithinRadius(start, 2))
		{
			Assert.False(map.fog.IsFogAtCoordinate(tile.coordinates));
		}
		Assert.Contains(map.Tiles, tile => map.fog.IsTotallyFoggedAtCoordinate(tile.coordinates));

		List<EnemyInstance> enemies = map.enemyHandler.enemies;
		Assert.True(enemies.Count >= 3);
		foreach (EnemyInstance enemy in enemies)
		{
			// Each enemy must be the character recorded on the tile at its own location, so the
			// map's tile records and the enemies' locations agree.
			Assert.Same(enemy, map.GetTile(enemy.GetComponent<LocatableObject>().location).characterOnTile);
		}
		Assert.NotNull(map.teleporter);
		Assert.Contains(map.placeableObjects, placeable => placeable.refID == "placeable_shop");

		ShopPanelManager shop = GameObject.Find("Shop Panel").GetComponent<ShopPanelManager>();
		Assert.Equal("item_juice", shop.normalItem.itemData.refID);
		Assert.Equal("item_tonic", shop.mysteryItem.itemData.refID);
		Assert.True(File.Exists(Path.Combine(saves, HeroInstance.heroSaveFileName)));
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void ADailyChallengeTakesItsSeedFromTheBootSaveAndGivesTheSameMapTwice()
	{
		string saves = BootedHome("Mission_Daily", 5000);
		// A run of the daily challenge saved at depth 3.
		File.WriteAllText(Path.Combine(saves, HeroInstance.heroSaveFileName), StringCipher.Encrypt("{hero : {skin : HeroRig, location : (0;0), levelDepth : 3, health : 80, totalTiles : 0, tempStrength : 0, tempWits : 0, tempFate : 0, buffs : [], inventory : [], discoveredItems : []}}", "elephant"));

		// The same saved run and boot seed are opened twice, so any difference between the two
		// listings comes from generation itself.
		List<string> first = OpenDailyLevel();
		List<string> second = OpenDailyLevel();

		Assert.Equal(first, second);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	/// <summary>Opens the level and lists its tiles, the hero's place and the enemies' places.</summary>
	static List<string> OpenDailyLevel()
	{
		Scenes.Open("level");
		EngineHost.Run(1f);
		Assert.Equal(MissionType.DailyChallenge, MissionSelectorManager.currentMissionInfo.missionType);
		// The expected 5003 matches the boot save's seed 5000 plus the saved depth 3.
		Assert.Equal(5003, SceneLoader.Seed);
		MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		List<string> layout = new List<string>();
		foreach (TileInstance tile in map.Tiles)
		{
			layout.Add(tile.coordinates + " " + tile.terrainData.refID);
		}
		// Only the tile lines are sorted, so the order of map.Tiles does not matter; the hero and
		// enemy lines are added afterwards, so the enemies must also appear in the same order in
		// both openings.
		layout.Sort();
		layout.Add("hero " + map.hero.GetComponent<LocatableObject>().location);
		foreach (EnemyInstance enemy in map.enemyHandler.enemies)
		{
			layout.Add(enemy.refID + " " + enemy.GetComponent<LocatableObject>().location);
		}
		return layout;
	}
}

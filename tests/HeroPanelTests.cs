using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Jobs 14, 15, 25, 26: training, the HUD, the cheat menu and the saves, played in the level scene.</summary>
public class HeroPanelTests
{
	/// <summary>A fresh home past the tutorial (as LevelTests), release build, no menu; returns the save folder.</summary>
	static string BootedHome()
	{
		string saves = TestHome.PastTutorial();
		BuildInfo.isReleaseBuild = true;
		CheatManager.MenuOpen = false;
		GUILayout.PressedButton = null;
		FlurryReporter.LoggedEvents.Clear();
		return saves;
	}

	static HeroInstance OpenLevel()
	{
		Scenes.Open("level");
		EngineHost.Run(1f);
		return GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	/// <summary>Clicks a training button and lets the level-up effect play out.</summary>
	static void Train(string stat)
	{
		EngineHost.Click(GameObject.Find("Level Up Windows/" + stat + "/Button"));
		EngineHost.Run(1.5f);
	}

	[Fact]
	public void TrainingSpendsTheChartsScrapOnEachStatRaisesTheLevelAndClosesBackToPlay()
	{
		string saves = BootedHome();
		HeroInstance hero = OpenLevel();
		hero.Scrap = 500;

		EngineHost.Click(GameObject.Find("Stats Panel"));
		Assert.True(GameObject.Find("Level Up Windows").activeSelf);
		Assert.Equal("2", Text("Level Up Windows/Strength/Cost"));

		// The scrap goes at once; the stat rises when the level-up effect has played.
		EngineHost.Click(GameObject.Find("Level Up Windows/Strength/Button"));
		EngineHost.Step();
		GameObject effect = GameObject.FindGameObjectWithTag("FXHandler").GetComponent<InGameFXHandler>().FXLevelUp;
		Assert.True(effect.activeSelf);
		Assert.Equal(498, hero.Scrap);
		Assert.Equal(10, hero._strength);
		EngineHost.Run(1.5f);
		Assert.False(effect.activeSelf);
		Assert.Equal(12, hero._strength);
		Assert.Equal(2, hero.level);
		Assert.Equal("50", Text("Level Up Windows/Strength/Cost"));
		Assert.Equal("Training - Added Strength", FlurryReporter.LoggedEvents[FlurryReporter.LoggedEvents.Count - 1].eventName);
		Assert.True(File.Exists(Path.Combine(saves, HeroInstance.heroSaveFileName)));

		// A hurt hero pays the chart's price for health too, and is healed to the new maximum.
		hero.Health = 83;
		Train("Wits");
		Assert.Equal("2", Text("Level Up Windows/Health/Cost"));
		Train("Health");
		Assert.Equal(12, hero._wits);
		Assert.Equal(105, hero.maxHealth);
		Assert.Equal(105, hero.Health);
		// Charts 2, 50, 100 for each stat: nine purchases take the hero past the XP bar's table (level 9).
		foreach (string stat in new[] { "Strength", "Wits", "Health", "Strength", "Wits", "Health" })
		{
			Train(stat);
		}
		Assert.Equal(10, hero.level);
		Assert.Equal(500 - 3 * (2 + 50 + 100), hero.Scrap);
		Assert.Equal("10", Text("Anchor(Top Left)/Level"));

		// 300 scrap is now asked; 44 buys nothing.
		Train("Wits");
		Assert.Equal(16, hero._wits);
		Assert.Equal(10, hero.level);
		Assert.Equal(44, hero.Scrap);

		// An ability use and an ability level each cost the price shown on their buttons.
		hero.Scrap = 600;
		EngineHost.Click(GameObject.Find("Level Up Windows/Close Button"));
		EngineHost.Step();
		EngineHost.Click(GameObject.Find("Stats Panel"));
		Assert.Equal("250", Text("Level Up Windows/Ability Uses/Cost"));
		Assert.Equal("250", Text("Level Up Windows/Ability Level/Cost"));
		EngineHost.Click(GameObject.Find("Level Up Windows/Ability Uses"));
		Assert.Equal(350, hero.Scrap);
		EngineHost.Click(GameObject.Find("Level Up Windows/Ability Level"));
		Assert.Equal(100, hero.Scrap);
		Assert.Equal(1, hero.abilityLevel);

		hero.turnHandler.lockTurn = true;
		EngineHost.Click(GameObject.Find("Level Up Windows/Close Button"));
		EngineHost.Step();
		Assert.Null(GameObject.Find("Level Up Windows"));
		Assert.False(hero.turnHandler.lockTurn);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void TheHudFollowsTheHerosHealthCrystalsAbilityUsesAndMessages()
	{
		BootedHome();
		HeroInstance hero = OpenLevel();
		Assert.Equal(hero.Health + "/100", Text("Anchor(Top Left)/Health/Label"));
		Assert.Equal("1", Text("Anchor(Top Left)/Level"));
		Assert.Equal("10", Text("Stats Panel/Wits"));
		Assert.Equal(hero.Crystal.ToString(), Text("Anchor(Top Left)/Crystals"));
		Assert.Equal("1", Text("Anchor(Top Left)/Hero Info/Depth"));
		UISprite firstUse = GameObject.Find("Ability Icons/Use 1").GetComponent<UISprite>();
		Assert.Equal(new Color(1, 1, 1, 1), firstUse.color);

		// An enemy's blow: health bar, label, the low-health edges and a damage number follow.
		EnemyInstance enemy = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().enemyHandler.enemies[0];
		int health = hero.Health;
		Transform indicators = GameObject.Find("DamageIndicators").transform;
		hero.SendMessage("TakeDamage", new AttackEvent(enemy.gameObject, health - 10, DamageType.Sharp, false));
		EngineHost.Run(0.3f);
		Assert.True(GameObject.Find("Low Health/Top").GetComponent<UISprite>().alpha > 0f);
		UILabel number = indicators.GetChild(indicators.childCount - 1).GetComponent<UILabel>();
		Assert.Equal((health - 10).ToString(), number.text);
		EngineHost.Run(1f);
		Assert.Equal("10/100", Text("Anchor(Top Left)/Health/Label"));
		Assert.Equal(0.1f, GameObject.Find("Anchor(Top Left)/Health/Slider").GetComponent<UISlider>().sliderValue, 2);
		// Each number is gone once its second is over.
		Assert.True(number == null);
		Assert.Equal(0, indicators.childCount);

		hero.Crystal += 25;
		EngineHost.Run(1f);
		Assert.Equal(hero.Crystal.ToString(), Text("Anchor(Top Left)/Crystals"));

		// Each click on the class ability button spends a use; the spent ones turn grey.
		GameObject abilityButton = GameObject.Find("Anchor (Bottom)/Class Ability Button");
		for (int uses = hero.abilityUses; uses > 0; uses--)
			EngineHost.Click(abilityButton);
		Assert.Equal(0, hero.abilityUses);
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 1), firstUse.color);

		GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowMessage("inventory full", hero.transform.position);
		UILabel message = GameObject.Find("Message Panel/LabelParent/MessageLabel").GetComponent<UILabel>();
		Assert.Equal("inventory full", message.text);
		EngineHost.Run(0.2f);
		Assert.Equal(1f, message.alpha);
		EngineHost.Run(1f);
		Assert.Equal(0f, message.alpha);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	/// <summary>Holds the mouse down on the top-left corner for a second and a half.</summary>
	static void HoldActivator()
	{
		GameObject corner = GameObject.Find("DebugMenuCollider");
		EngineHost.SetMouse(new Vector3(10, 710, 0), true);
		corner.SendMessage("OnPress", true);
		EngineHost.Run(1.5f);
		EngineHost.SetMouse(new Vector3(10, 710, 0), false);
		corner.SendMessage("OnPress", false);
	}

	/// <summary>Clicks a button of the cheat menu: the next OnGUI pass sees it pressed.</summary>
	static void Press(string button)
	{
		GUILayout.PressedButton = button;
		EngineHost.Step();
	}

	[Fact]
	public void TheCheatMenuOpensOnAHeldCornerOnlyOutsideAReleaseBuild()
	{
		string saves = BootedHome();
		HeroInstance hero = OpenLevel();
		CheatManager cheats = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().CheatManager;
		HoldActivator();
		Press("100000 SCRAP");
		Assert.Equal("100000 SCRAP", GUILayout.PressedButton);
		Assert.Equal(0, hero.Scrap);
		GUILayout.PressedButton = null;

		BuildInfo.isReleaseBuild = false;
		hero = OpenLevel();
		cheats = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().CheatManager;
		Assert.False(cheats.enabled);
		HoldActivator();
		Assert.True(cheats.enabled);

		int crystals = hero.Crystal;
		Press("100000 SCRAP");
		Press("10000 Crystal");
		Press("ALL STATS HIGH");
		Assert.Equal(100000, hero.Scrap);
		Assert.Equal(crystals + 10000, hero.Crystal);
		Assert.Equal(80, hero.tempStrength);
		Assert.Equal(200, hero.maxHealth);

		Press("Get All items");
		List<ItemInstance> meta = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>().metaInventory;
		Assert.Contains(meta, item => item.itemData.refID == "item_pipe");
		Assert.All(meta, item => Assert.True(item.itemData.ShippableItem));
		Assert.True(File.Exists(Path.Combine(saves, MetaGameData.metaGameDataFileName)));

		EngineHost.PressKey(KeyCode.P);
		EngineHost.Step();
		EngineHost.ReleaseKey(KeyCode.P);
		Assert.Equal(2, hero.levelDepth);
		Assert.Contains("levelDepth : 2", StringCipher.Decrypt(File.ReadAllText(Path.Combine(saves, HeroInstance.heroSaveFileName)), "elephant"));

		// The DEBUG button shuts the menu: its buttons are no longer drawn.
		Press("DEBUG");
		Assert.False(cheats.enabled);
		Press("10000 Crystal");
		Assert.Equal(crystals + 10000, hero.Crystal);
		GUILayout.PressedButton = null;
		BuildInfo.isReleaseBuild = true;
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void ARunsSavesAreWrittenEncryptedAndReadBackIntoTheSameState()
	{
		string saves = BootedHome();
		HeroInstance hero = OpenLevel();
		hero.heroName = "Clone 042";
		hero.Scrap = 80;
		hero.Crystal = 33;
		hero.AddToInventory(new ItemInstance { itemData = ResourceCache.GetItemData("item_grenade"), amount = 2, currentCharges = 1 });
		MetaGameData meta = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		meta.metaInventory.Add(new ItemInstance { itemData = ResourceCache.GetItemData("item_pipe"), amount = 1, currentCharges = 1 });
		meta.SaveMetaInventory();
		DataLogManager.weaponsList[0].status = DataLogEntry.DataEntryStatus.discovered;
		string weapon = DataLogManager.weaponsList[0].refID;
		// A training purchase saves the global data, class, data log, hero and boot save.
		EngineHost.Click(GameObject.Find("Stats Panel"));
		Train("Strength");
		List<string> inventory = hero.inventory.ConvertAll(item => item.itemData.refID + " " + item.amount);
		Assert.Equal(0, EngineHost.ErrorCount);

		foreach (string file in new[] { HeroInstance.heroSaveFileName, SceneLoader.globalDataFileName, "Renegade.sav", MetaGameData.metaGameDataFileName, DataLogManager.SaveFileName })
		{
			string text = File.ReadAllText(Path.Combine(saves, file));
			Assert.DoesNotContain(":", text);
			Assert.StartsWith("{", StringCipher.Decrypt(text, "elephant"));
		}

		hero = OpenLevel();
		Assert.Equal("Clone 042", hero.heroName);
		Assert.Equal(78, hero.Scrap);
		Assert.Equal(33, hero.Crystal);
		Assert.Equal(12, hero._strength);
		Assert.Equal(2, hero.level);
		// A loaded hero is the prefab plus the save, so the prefab's own starting items come first.
		List<ItemInstance> starting = ((GameObject)Resources.Load("Hero/Hero")).GetComponent<HeroInstance>().inventory;
		inventory.InsertRange(0, starting.ConvertAll(item => item.itemData.refID + " " + item.amount));
		Assert.Equal(inventory, hero.inventory.ConvertAll(item => item.itemData.refID + " " + item.amount));
		meta = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		Assert.Equal(new[] { "item_pipe" }, meta.metaInventory.ConvertAll(item => item.itemData.refID));
		Assert.Equal(DataLogEntry.DataEntryStatus.discovered, DataLogManager.weaponsList.Find(entry => entry.refID == weapon).status);
		BootSaveData boot = new BootSaveData();
		boot.Load();
		Assert.Equal(1, boot.gamePlaySave);
		Assert.Equal(1, boot.finishedTutorialMap);

		// An enemy saved alert and buffed comes back so: its buff counts and it strikes the hero beside it.
		MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		MapCoordinate heroAt = hero.GetComponent<LocatableObject>().location;
		EnemyInstance brute = map.enemyHandler.enemies.Find(enemy => enemy.refID == "enemy_brute");
		brute.GetComponent<LocatableObject>().location = map.GetNeighbouringEmptyTiles(heroAt).Find(tile => tile.coordinates.CalculateManhattanDistanceBetweenCoordinates(heroAt) == 1 && !tile.terrainData.isCrumbleTile).coordinates;
		brute.AddBuff(new BuffInstance(ResourceCache.GetBuffData("buff_strength"), brute.gameObject, null));
		brute.aiState = EnemyAIState.Alert;
		string saved = brute.SerializeToString();
		map.enemyHandler.enemies.Remove(brute);
		Object.Destroy(brute.gameObject);
		EnemyInstance loaded = EnemyInstance.DeserializeFromString(saved);
		map.enemyHandler.enemies.Add(loaded);
		EngineHost.Run(1f);
		Assert.Equal(5, loaded.StrengthBonus);
		for (int turn = 0; turn < 3 && hero.lastAttacker != loaded.gameObject; turn++)
		{
			hero.transform.Find("Map Camera").GetComponent<InputHandler>().OnMapClicked(heroAt);
			EngineHost.Run(2f);
		}
		Assert.Same(loaded.gameObject, hero.lastAttacker);
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}

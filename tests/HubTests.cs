using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 4, 16 and 17: the hub scene, its inventor machine and its survival kit.</summary>
public class HubTests
{
	/// <summary>
	/// A fresh home past the tutorial, with the given hero save (the run that just ended) in the
	/// Personal save folder; returns that folder.
	/// </summary>
	static string HomeWithHero(string hero)
	{
		string saves = TestHome.PastTutorial();
		TutorialManagerLogic.instance = null;
		if (hero != null)
			File.WriteAllText(Path.Combine(saves, HeroInstance.heroSaveFileName), StringCipher.Encrypt("{hero : " + hero + "}", "elephant"));
		return saves;
	}

	static string Item(string refID, int amount)
	{
		return "{itemData : " + refID + ", amount : " + amount + ", turnsTilCharge : 0, currentCharges : 1}";
	}

	[Fact]
	public void EnteringTheHubResetsTheRunSendsOverflowToStorageAndItsTeleporterStartsAMission()
	{
		string saves = HomeWithHero("{skin : HeroRig, location : (0;0), levelDepth : 4, health : 20, totalTiles : 0, tempStrength : 2, tempWits : 0, tempFate : 0, status : Fearless, buffs : [], "
			+ "inventory : [" + Item("item_juice", 2) + ", " + Item("item_glyph_chunk", 1) + ", " + Item("item_grenade", 1) + ", " + Item("item_vigor", 1) + ", " + Item("item_tonic", 1) + "], "
			+ "discoveredItems : [item_juice, item_grenade]}");
		string heroSave = Path.Combine(saves, HeroInstance.heroSaveFileName);
		string before = File.ReadAllText(heroSave);

		Scenes.Open("hubscene");
		EngineHost.Run(1f);

		SceneLoader loader = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>();
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		Assert.True(hero.HUBMap);
		Assert.Equal(3, hero.maximumInventoryCapacity);
		Assert.Equal(1, hero.levelDepth);
		Assert.Equal("Curious", hero.Status.statusData.statusName);
		Assert.Empty(hero.discoveredItems);
		Assert.Equal(0, hero.tempStrength);
		Assert.Equal(hero.maxHealth, hero.health);
		// The glyph chunk is gone; of the rest the bag keeps the first three, and the overflow moves
		// to storage from the last slot on, each inserted at the front.
		Assert.Equal(3, hero.inventory.Count);
		Assert.Equal("item_juice", hero.inventory[0].itemData.refID);
		MetaGameData meta = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		Assert.Equal("item_tonic", meta.metaInventory[meta.metaInventory.Count - 1].itemData.refID);
		Assert.DoesNotContain(hero.inventory.Concat(meta.metaInventory), item => item.itemData.refID == "item_glyph_chunk");
		Assert.True(File.Exists(Path.Combine(saves, MetaGameData.metaGameDataFileName)));
		Assert.NotEqual(before, File.ReadAllText(heroSave));
		Assert.Contains("levelDepth : 1", StringCipher.Decrypt(File.ReadAllText(heroSave), "elephant"));

		Assert.Equal(Environment.Clone, loader.Map.environment);
		Assert.Same(hero, loader.Map.GetTile(new MapCoordinate(4, 4)).characterOnTile);
		Assert.NotNull(loader.Map.teleporter);
		Assert.NotNull(loader.cloneUIObject);
		Assert.False(loader.cloneUIObject.activeSelf);
		Assert.NotNull(loader.petCloneUIObject);
		Assert.False(loader.petCloneUIObject.activeSelf);
		Assert.NotNull(loader.missionSelectObject);
		Assert.False(loader.missionSelectObject.activeSelf);
		Assert.Equal(0, EngineHost.ErrorCount);

		// The hero walks onto the teleporter: with no login recorded the daily is not listed, the
		// mission is offered, and its Go starts the run.
		WalkUpTo<TeleportLogic>(hero, () => loader.missionSelectObject.activeSelf);
		EngineHost.Run(0.5f);
		Transform cards = loader.missionSelectObject.transform.Find("Window/Scroll/Grid");
		Assert.Same(cards.GetChild(0).gameObject, cards.GetComponent<UICenterOnChild>().centeredObject);
		Assert.Equal(1, cards.childCount);
		EngineHost.Click(cards.GetChild(0).GetComponent<MissionInfoLogic>().goButton);
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count >= 3, 10f));
		Assert.Equal(new[] { "hubscene", "loadscreen", "level" }, EngineHost.LoadedScenes);
		Assert.Equal(MissionType.Mission, MissionSelectorManager.currentMissionInfo.missionType);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	/// <summary>Opens the hub with a new hero and returns it.</summary>
	static HeroInstance OpenHub()
	{
		HomeWithHero(null);
		Scenes.Open("hubscene");
		EngineHost.Run(1f);
		return GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
	}

	/// <summary>Clicks the placeable with the given component on the map; the hero walks up and interacts.</summary>
	static void WalkUpTo<T>(HeroInstance hero, System.Func<bool> opened) where T : Component
	{
		MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		PlaceableObjectInstance placeable = map.placeableObjects.Find(p => p.GetComponent<T>() != null);
		hero.GetComponentInChildren<InputHandler>().OnMapClicked(placeable.GetComponent<LocatableObject>().location);
		Assert.True(EngineHost.RunUntil(opened, 20f));
	}

	[Fact]
	public void TheInventorMachineSpendsCrystalsOnAnItemOfTheTierAndStoresIt()
	{
		HeroInstance hero = OpenHub();
		hero.Crystal = 30;
		HUBInventorManager inventor = GameObject.Find("HUB Inventor Panel").GetComponent<HUBInventorManager>();
		// Closed while the camera still pans to the machine, the window sends the camera back to the centre.
		Transform camera = hero.transform.Find("Map Camera/Camera");
		Vector3 centred = camera.localPosition;
		WalkUpTo<InventorMachine>(hero, () => inventor.inventorWindow.activeSelf);
		EngineHost.Click(inventor.inventorWindow.transform.Find("Close").gameObject);
		EngineHost.Run(1f);
		Assert.Equal(centred, camera.localPosition);
		WalkUpTo<InventorMachine>(hero, () => inventor.inventorWindow.activeSelf);
		Assert.True(inventor.inventButtons[0].collider.enabled);
		Assert.False(inventor.inventButtons[2].collider.enabled);

		EngineHost.Click(inventor.inventButtons[0]);
		Assert.Equal(25, hero.Crystal);
		MetaGameData meta = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		Assert.True(EngineHost.RunUntil(() => inventor.inventorWindow.activeSelf, 5f));
		// The hero wears a weapon and armour, so the invention goes to storage.
		ItemData invented = Assert.Single(meta.metaInventory).itemData;
		Assert.True(invented.itemType == ItemType.Weapon || invented.itemType == ItemType.Armor);
		Assert.True(DataLogManager.FindRarity(invented.baseItemValue) <= 2);
		string saved = File.ReadAllText(Path.Combine(TestHome.SaveFolder(System.Environment.SpecialFolder.Personal), MetaGameData.metaGameDataFileName));
		Assert.Contains(invented.refID, StringCipher.Decrypt(saved, "elephant"));

		// Too few crystals for gold (the new discovery paid a few): nothing is spent or invented.
		int crystals = hero.Crystal;
		EngineHost.Click(inventor.inventButtons[2]);
		EngineHost.Run(2f);
		Assert.Equal(crystals, hero.Crystal);
		Assert.Single(meta.metaInventory);

		// The same item invented again is stored as an item of its own beside the first.
		EngineHost.Click(inventor.inventButtons[0]);
		Assert.True(EngineHost.RunUntil(() => inventor.inventorWindow.activeSelf, 5f));
		Assert.Equal(invented, meta.metaInventory[0].itemData);
		Assert.NotSame(meta.metaInventory[0], meta.metaInventory[1]);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void TheSurvivalKitShowsStorageByTabAndPageAndTakesAndRecycles()
	{
		string saves = HomeWithHero(null);
		string stored = Item("item_juice", 3) + ", " + Item("item_blade", 1);
		for (int i = 0; i < 14; i++)
			stored += ", " + Item("item_pipe", 1);
		string metaSave = Path.Combine(saves, MetaGameData.metaGameDataFileName);
		File.WriteAllText(metaSave, StringCipher.Encrypt("{inventory : [" + stored + "]}", "elephant"));
		Scenes.Open("hubscene");
		EngineHost.Run(1f);
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		HUBSurvivalKitUIManager kit = GameObject.Find("HUB Survival Kit Panel").GetComponent<HUBSurvivalKitUIManager>();
		WalkUpTo<SurvivalKitSpawner>(hero, () => kit.HubSurvivalKitWindow.activeSelf);

		// All items: 16 over pages of 15; the next page holds the last one; the weapons tab holds 15.
		Assert.Equal("1/2", kit.pagesLabel.text);
		Assert.Equal(15, kit.itemList.Count);
		EngineHost.Click(kit.nextPageButton.gameObject);
		Assert.Equal("2/2", kit.pagesLabel.text);
		Assert.Single(kit.itemList);
		EngineHost.Click(kit.bottomTabs[1]);
		Assert.Equal("1/1", kit.pagesLabel.text);
		Assert.True(kit.itemList.TrueForAll(slot => slot.itemStack.itemData.itemType == ItemType.Weapon));
		Assert.True(kit.topTabs[1].activeSelf);
		EngineHost.Click(kit.bottomTabs[0]);
		EngineHost.Step();

		// Take: one juice of the stored three goes to the new hero's empty bag; both are saved.
		ItemInstance juice = kit.itemList[0].itemStack;
		Assert.Empty(hero.inventory);
		EngineHost.Hover(kit.itemList[0].gameObject, true);
		EngineHost.Click(kit.itemList[0].hoverMenu.buttons[0].gameObject);
		EngineHost.Step();
		Assert.Equal(2, juice.amount);
		Assert.Equal(1, hero.inventory.Find(item => item.itemData.refID == "item_juice").amount);
		Assert.Contains("item_juice, amount : 2", StringCipher.Decrypt(File.ReadAllText(metaSave), "elephant"));
		// The info window's button labelled take takes one more: the stored stack goes down by one.
		EngineHost.Hover(kit.itemList.Find(slot => slot.itemStack == juice).gameObject, true);
		Assert.Equal("Take", kit.itemInfoWindow.button1.text);
		EngineHost.Click(kit.itemInfoWindow.UseButton);
		EngineHost.Step();
		Assert.Equal(1, juice.amount);
		Assert.Equal(2, hero.inventory.Find(item => item.itemData.refID == "item_juice").amount);

		// Recycle the blade (value 60): asked first, then 6 scrap and the blade leaves storage.
		MetaGameData meta = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		int scrap = hero.Scrap;
		UIInventoryItem blade = kit.itemList.Find(slot => slot.itemStack.itemData.refID == "item_blade");
		EngineHost.Hover(blade.gameObject, true);
		EngineHost.Click(blade.hoverMenu.buttons[1].gameObject);
		EngineHost.Click(GameObject.Find("Question Panel/Yes"));
		EngineHost.Step();
		Assert.Equal(scrap + 6, hero.Scrap);
		Assert.DoesNotContain(meta.metaInventory, item => item.itemData.refID == "item_blade");
		Assert.DoesNotContain("item_blade", StringCipher.Decrypt(File.ReadAllText(metaSave), "elephant"));
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}

/*
 * Plays the hub and level shops, the real-money store and the clone and pet vats through their
 * panels' buttons, then checks currencies, bags, storage and the encrypted save files. Every test
 * starts from TestHome.PastTutorial, and the hub tests also clear TutorialManagerLogic.instance
 * before opening the hub scene. WalkUpAndInteract is the shared route to any panel: map clicks
 * through the hero's InputHandler bring him beside a placeable, then clicks on it repeat until a
 * caller's predicate reports the panel open. Errors gathers the logged error lines so that failed
 * asserts print them.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Jobs 18-20b: the shops, the real-money store, the clone vat and the pet vat, played through their panels' buttons.</summary>
public class HubShopTests
{
	/// <summary>A fresh home with a boot save past the tutorial.</summary>
	static void BootedHome()
	{
		// The save folder it returns is not kept; tests that need the folder ask
		// TestHome.SaveFolder for it.
		TestHome.PastTutorial();
	}

	static string Errors()
	{
		// An empty log, or one with no "[error]" lines, gives an empty string. It is only used as
		// assertion message text.
		return string.Join("\n", EngineHost.Log.FindAll(line => line.StartsWith("[error]")));
	}

	/// <summary>
	/// Walks the hero next to the placeable by clicking a free tile beside it (again after each stop),
	/// then clicks the placeable and runs frames until opened is true.
	/// </summary>
	static void WalkUpAndInteract(HeroInstance hero, PlaceableObjectInstance placeable, System.Func<bool> opened)
	{
		MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		InputHandler input = hero.GetComponentInChildren<InputHandler>();
		MapCoordinate target = placeable.GetComponent<LocatableObject>().location;
		LocatableObject heroPlace = hero.GetComponent<LocatableObject>();
		// Allows at most 20 moves and stops as soon as the Manhattan distance to the target is 1
		// or less.
		for (int i = 0; i < 20 && heroPlace.location.CalculateManhattanDistanceBetweenCoordinates(target) > 1; i++)
		{
			// The first empty neighbour of the target is looked up again on every pass. If none is
			// empty, Find returns null and reading its coordinates throws, which fails the test.
			TileInstance beside = map.GetNeighbouringTiles(target).Find(tile => map.IsTileEmpty(tile));
			input.OnMapClicked(beside.coordinates);
			// Three seconds of frames give the hero's walk time to finish before the distance is
			// checked again.
			EngineHost.Run(3f);
		}
		bool ok = false;
		// Clicks the target up to ten times, and each click waits at most two seconds for the
		// predicate.
		for (int i = 0; i < 10 && !ok; i++)
		{
			input.OnMapClicked(target);
			ok = EngineHost.RunUntil(opened, 2f);
		}
		// The message carries both positions and the error log, so a failed approach can be told
		// apart from a failing panel.
		Assert.True(ok, "hero at " + heroPlace.location + ", target " + target + "\n" + Errors());
	}

	/// <summary>
	/// With no scrap, the buy button changes nothing. With the price plus 3, the sale leaves
	/// exactly 3 scrap and the juice lands in the bag.
	/// </summary>
	[Fact]
	public void TheLevelShopSellsForScrapAtTheShownPriceAndNothingWithTooLittle()
	{
		BootedHome();
		Scenes.Open("level");
		EngineHost.Run(1f);
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		// The shop keeper the generator put on the map.
		PlaceableObjectInstance shop = map.placeableObjects.Find(placeable => placeable.refID == "placeable_shop");
		ShopPanelManager panel = GameObject.Find("Shop Panel").GetComponent<ShopPanelManager>();
		hero.Scrap = 0;
		int bagCount = hero.inventory.Count;

		WalkUpAndInteract(hero, shop, () => panel.shopWindow.activeSelf);
		GameObject buy = panel.normalItemButton;
		// The price is read from the panel's label, so the test follows whatever the shop shows.
		int price = int.Parse(panel.normalItemValue.text);
		Assert.True(price > 0);
		EngineHost.Click(buy);
		// A failed sale must leave the bag size unchanged.
		Assert.Equal(bagCount, hero.inventory.Count);
		Assert.Equal("item_juice", panel.normalItem.itemData.refID);

		EngineHost.Click(GameObject.Find("Shop Panel/Shop Window/Close Button"));
		// For example, a price of 12 means 15 scrap here and 3 once the sale is done.
		hero.Scrap = price + 3;
		WalkUpAndInteract(hero, shop, () => panel.shopWindow.activeSelf);
		EngineHost.Click(buy);
		EngineHost.Run(0.5f);

		Assert.Equal(3, hero.Scrap);
		Assert.Contains(hero.inventory, item => item.itemData.refID == "item_juice");
		// The sold item leaves its slot, which stays empty.
		Assert.Null(panel.normalItem);
		// Once the bought item has flown into the bag the shop is back and the hero can move again.
		EngineHost.Run(1f);
		Assert.True(panel.shopWindow.activeSelf);
		Assert.False(hero.turnHandler.lockTurn);
		Assert.True(EngineHost.ErrorCount == 0, Errors());
	}

	/// <summary>
	/// Crystal purchases go to storage, not the bag. The restock costs one crystal and the fixed
	/// item costs 20. With a price of 5, the crystals run 40, 35, 34 and then 14.
	/// </summary>
	[Fact]
	public void TheHubShopSellsForCrystalsIntoStorageRestocksForOneAndSellsTheUnlockedFixedItem()
	{
		BootedHome();
		TutorialManagerLogic.instance = null;
		// The run that ended left the bag full: its three items stay in the bag in the hub.
		string saves = TestHome.SaveFolder(System.Environment.SpecialFolder.Personal);
		// The hero save is written with the same cipher and key that the tests use to read saves,
		// so the hub loads these three items into the bag.
		File.WriteAllText(Path.Combine(saves, HeroInstance.heroSaveFileName), StringCipher.Encrypt("{hero : {skin : HeroRig, location : (0;0), levelDepth : 2, health : 50, totalTiles : 0, tempStrength : 0, tempWits : 0, tempFate : 0, buffs : [], inventory : ["
			+ "{itemData : item_pipe, amount : 1, turnsTilCharge : 0, currentCharges : 1}, {itemData : item_blade, amount : 1, turnsTilCharge : 0, currentCharges : 1}, {itemData : item_jumpsuit, amount : 1, turnsTilCharge : 0, currentCharges : 1}], discoveredItems : []}}", "elephant"));
		// Earlier runs left 40 crystals and, with the two consumables known from the start, six
		// entries in the saved data log: research level 2, whose reward unlocks the crystal shop's
		// fixed item. With only two consumables known, each restock reads the data log again.
		File.WriteAllText(Path.Combine(saves, DataLogManager.SaveFileName),
			StringCipher.Encrypt("{crystal : 40, gekkoCredits : 0, WeaponList : [{RefID : item_pipe, Status : 2}, {RefID : item_blade, Status : 2}], "
				+ "ArmorList : [{RefID : item_jumpsuit, Status : 2}, {RefID : item_plating, Status : 2}]}", "elephant"));
		Scenes.Open("hubscene");
		EngineHost.Run(1f);
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		PlaceableObjectInstance shop = map.placeableObjects.Find(placeable => placeable.GetComponent<ShopSpawner>() != null);
		ShopPanelManager panel = GameObject.Find("Crystal Shop Panel").GetComponent<ShopPanelManager>();
		MetaGameData storage = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		Assert.Equal(40, hero.Crystal);
		Assert.Equal(3, hero.inventory.Count);
		// Level 2 comes from the data log written above, and the crystal shop's fixed item depends
		// on it.
		Assert.Equal(2, DataLogManager.ResearchLevel());

		WalkUpAndInteract(hero, shop, () => panel.shopWindow.activeSelf);
		ItemInstance offered = panel.normalItem;
		int price = int.Parse(panel.normalItemValue.text);
		EngineHost.Click(panel.normalItemButton);
		EngineHost.Run(1f);
		Assert.Equal(40 - price, hero.Crystal);
		// The bag stays at three items because the purchase goes to storage index 0.
		Assert.Equal(3, hero.inventory.Count);
		Assert.Equal(offered.itemData, storage.metaInventory[0].itemData);
		// After the sale a new normal item takes the offered one's place.
		Assert.NotSame(offered, panel.normalItem);

		WalkUpAndInteract(hero, shop, () => panel.shopWindow.activeSelf);
		ItemInstance before = panel.mysteryItem;
		EngineHost.Click(GameObject.Find("Crystal Shop Panel/Shop Window/Restock Button"));
		// The restock's single crystal comes on top of the earlier price.
		Assert.Equal(39 - price, hero.Crystal);
		Assert.NotSame(before, panel.mysteryItem);

		EngineHost.Click(GameObject.Find("Crystal Shop Panel/Shop Window/Close Button"));
		WalkUpAndInteract(hero, shop, () => panel.shopWindow.activeSelf);
		Assert.Equal("20", panel.fixedItemValue.text);
		EngineHost.Click(panel.fixedItemButton);
		EngineHost.Run(1f);
		Assert.Equal(19 - price, hero.Crystal);
		Assert.Contains(storage.metaInventory, item => item.itemData.refID == "item_juice");
		Assert.True(EngineHost.ErrorCount == 0, Errors());
	}

	/// <summary>
	/// A purchase counts only when AppStore reports it paid; otherwise the request is recorded and
	/// nothing is granted.
	/// </summary>
	[Fact]
	public void TheStoreShowsItsOffersAndGrantsOnlyWhatTheStoreSaysWasPaid()
	{
		BootedHome();
		TutorialManagerLogic.instance = null;
		// With the paid flag off, a buy is only requested.
		AppStore.SetPaidForTest(false);
		AppStore.PurchaseRequests.Clear();
		Scenes.Open("hubscene");
		EngineHost.Run(1f);
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();

		EngineHost.Click(GameObject.Find("UI Root (2D)(Clone)/Camera/Anchor (Top Right)/Store Button"));
		EngineHost.Run(0.5f);
		IAPItemHandler[] offers = GameObject.Find("IAP Shop Panel/Window/Grid").GetComponentsInChildren<IAPItemHandler>();
		Assert.Equal(2, offers.Length);
		Assert.Equal("$ 0.99", offers[0].priceLabel.text);
		IAPItemHandler doubler = offers[1];
		Assert.Equal("$ 2.99", doubler.priceLabel.text);

		EngineHost.Click(doubler.buyButton);
		EngineHost.Run(1f);
		Assert.Equal(new[] { "iap_crystal_doubler" }, AppStore.PurchaseRequests);
		// Nothing was granted yet: the crystal multiplier stays at 1 and the buy button stays
		// shown.
		Assert.Equal(1f, hero.crystalStandardMultiplier);
		Assert.Empty(IAPShopHandler.purchasedPermanentItems);
		Assert.True(doubler.buyButton.activeSelf);

		AppStore.SetPaidForTest(true);
		// The finally block turns the paid flag off again even if the click throws.
		try
		{
			EngineHost.Click(doubler.buyButton);
			EngineHost.Run(1f);
		}
		finally
		{
			AppStore.SetPaidForTest(false);
		}
		// The doubler sets the multiplier to 2 and sells out: its button hides and the sold-out
		// marker shows.
		Assert.Equal(2f, hero.crystalStandardMultiplier);
		Assert.Contains("iap_crystal_doubler", IAPShopHandler.purchasedPermanentItems);
		Assert.False(doubler.buyButton.activeSelf);
		Assert.True(doubler.soldOutParent.activeSelf);
		string global = StringCipher.Decrypt(File.ReadAllText(Path.Combine(TestHome.SaveFolder(System.Environment.SpecialFolder.Personal), SceneLoader.globalDataFileName)), "elephant");
		// The purchase is written to the encrypted global data file.
		Assert.Contains("purchasedItems : [iap_crystal_doubler]", global);
		Assert.True(EngineHost.ErrorCount == 0, Errors());
	}

	/// <summary>
	/// Follows a pick in the clone vat through to the new hero's class, look, name and save. A
	/// locked clone cannot be taken. The pet vat closes with Escape or its button. The end checks
	/// the new class's heal in a level.
	/// </summary>
	[Fact]
	public void TheCloneVatMakesThePickedCloneTheHeroALockedOneCannotBeTakenAndThePetVatClosesBackToPlay()
	{
		BootedHome();
		TutorialManagerLogic.instance = null;
		Scenes.Open("hubscene");
		EngineHost.Run(1f);
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		SceneLoader loader = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>();
		MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		PlaceableObjectInstance vat = map.placeableObjects.Find(placeable => placeable.GetComponent<HeroSkinManager>() != null);

		WalkUpAndInteract(hero, vat, () => loader.cloneUIObject.activeSelf);
		ClonePanelHandler panel = loader.cloneUIObject.GetComponentInChildren<ClonePanelHandler>();
		EngineHost.Run(1f);
		Assert.Equal("clone_renegade", panel.cloneCarousel.CurrentClone.data.refID);

		Transform carousel = panel.cloneCarousel.transform;
		EngineHost.Click(carousel.Find("Clone Robot(Clone)").gameObject);
		// A move asked for while the carousel still turns is ignored: the clicked clone ends selected.
		panel.cloneCarousel.MoveCarouselToCloneIndex(0);
		EngineHost.Run(1f);
		Assert.True(EngineHost.ErrorCount == 0, Errors());
		Assert.Equal(CloneState.Locked, panel.cloneCarousel.CurrentClone.state);
		// Its flat sprite moves to the front in its own white; only the alpha changes.
		Assert.Equal(new Color(1, 1, 1, 1), carousel.Find("Clone Robot(Clone)/CloneSprite").GetComponent<UISprite>().color);
		// A locked clone hides the go button, and clicking it anyway leaves the class as Renegade.
		Assert.False(panel.goButton.activeSelf);
		EngineHost.Click(panel.goButton);
		Assert.Equal("Renegade", hero.classData.name);
		// Dragging on past the last clone leaves it selected.
		carousel.Find("Clone Robot(Clone)").gameObject.SendMessage("OnDrag", new Vector2(-5f, 0f));
		EngineHost.Run(1f);
		Assert.Equal(CloneState.Locked, panel.cloneCarousel.CurrentClone.state);

		EngineHost.Click(carousel.Find("Clone Exile(Clone)").gameObject);
		EngineHost.Run(1f);
		Assert.Equal("clone_exile", panel.cloneCarousel.CurrentClone.data.refID);
		// The second head button is what gives the look ID "B" checked below.
		EngineHost.Click(panel.headButtons[1].gameObject);
		panel.nameInput.text = "Vera";
		EngineHost.Click(panel.goButton);
		EngineHost.Run(0.5f);

		HeroAnimationManager look = hero.GetComponent<HeroAnimationManager>();
		Assert.Equal("Exile", hero.classData.name);
		Assert.Equal(HeroGender.f, hero.gender);
		Assert.Equal("Vera", hero.heroName);
		Assert.Equal("HeroRigF", look.standardPrefabName);
		Assert.Equal("B", look.currentID);
		// The new clone starts at full health.
		Assert.Equal(hero.MaxHealth, hero.Health);
		Assert.False(loader.cloneUIObject.activeSelf);
		// The name and class are read back from the decrypted global data file.
		string global = StringCipher.Decrypt(File.ReadAllText(Path.Combine(TestHome.SaveFolder(System.Environment.SpecialFolder.Personal), SceneLoader.globalDataFileName)), "elephant");
		Assert.Contains("heroName : Vera", global);
		Assert.Contains("class : Exile", global);

		// The pet vat's panel opens with the turns locked; Escape, then its Close button, close it.
		PlaceableObjectInstance petVat = map.placeableObjects.Find(placeable => placeable.GetComponent<PetVatSpawner>() != null);
		WalkUpAndInteract(hero, petVat, () => loader.petCloneUIObject.activeSelf);
		// The turns stay locked while the pet vat's panel is open, and closing it unlocks them.
		Assert.True(hero.turnHandler.lockTurn);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Step();
		EngineHost.ReleaseKey(KeyCode.Escape);
		Assert.False(loader.petCloneUIObject.activeSelf);
		Assert.False(hero.turnHandler.lockTurn);
		WalkUpAndInteract(hero, petVat, () => loader.petCloneUIObject.activeSelf);
		EngineHost.Click(loader.petCloneUIObject.transform.Find("Camera/CloningVatPanel/Close Button").gameObject);
		Assert.False(loader.petCloneUIObject.activeSelf);

		// Her training window (the HUD answers again) shows her ability's heal at her ability level.
		EngineHost.Click(GameObject.Find("Stats Panel"));
		// The training window shows a heal of 10 at the clone's current ability level.
		Assert.Equal("Heal: 10", GameObject.Find("Level Up Windows/Ability Level/Label").GetComponent<UILabel>().text);
		EngineHost.Click(GameObject.Find("Level Up Windows/Close Button"));

		// She takes the teleporter's mission; in the level her class ability heals her by that amount.
		WalkUpAndInteract(hero, map.teleporter.GetComponent<PlaceableObjectInstance>(), () => loader.missionSelectObject.activeSelf);
		EngineHost.Run(0.5f);
		// The first listed mission's go button loads the level, which is waited for for up to ten
		// seconds.
		EngineHost.Click(loader.missionSelectObject.transform.Find("Window/Scroll/Grid").GetChild(0).GetComponent<MissionInfoLogic>().goButton);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "level", 10f));
		EngineHost.Run(1f);
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		Assert.Equal("Vera", hero.heroName);
		hero.Health = hero.MaxHealth - 30;
		EngineHost.Click(GameObject.Find("Anchor (Bottom)/Class Ability Button"));
		// Starting 30 below maximum, one ability use heals 10 and leaves the hero 20 below
		// maximum.
		Assert.Equal(hero.MaxHealth - 20, hero.Health);
		Assert.True(EngineHost.ErrorCount == 0, Errors());
	}
}

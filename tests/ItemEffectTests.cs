using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 9 to 13: items, effects over turns, story events, placeables and companions, played in an open level.</summary>
public class ItemEffectTests
{
	HeroInstance hero;
	MapInstance map;
	InputHandler input;

	/// <summary>A fresh home past the tutorial (or a first run's), the level opened and settled.</summary>
	void OpenLevel(bool firstRun = false)
	{
		if (firstRun)
			TestHome.FirstRun();
		else
			TestHome.PastTutorial();
		Scenes.Open("level");
		EngineHost.Run(1f);
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		input = hero.transform.Find("Map Camera").GetComponent<InputHandler>();
		// The run's first bag: one juice.
		hero.AddToInventory(new ItemInstance { itemData = ResourceCache.GetItemData("item_juice"), amount = 1, currentCharges = 1 });
	}

	MapCoordinate HeroAt
	{
		get { return hero.GetComponent<LocatableObject>().location; }
	}

	/// <summary>The player clicks a map tile; the turn plays out.</summary>
	void ClickMap(MapCoordinate coord)
	{
		input.OnMapClicked(coord);
		Settle();
	}

	/// <summary>Runs frames until the turn has played out, then a second (the click delay, short animations).</summary>
	void Settle()
	{
		EngineHost.Step();
		Assert.True(EngineHost.RunUntil(() => !hero.turnHandler.turnStillProcessing && hero.actionType == HeroActionType.None, 20f));
		EngineHost.Run(1f);
	}

	/// <summary>The number key for an inventory slot (1 to 9, then 0).</summary>
	void PressSlotKey(int slot)
	{
		KeyCode key = slot == 9 ? KeyCode.Alpha0 : KeyCode.Alpha1 + slot;
		EngineHost.PressKey(key);
		EngineHost.Step();
		EngineHost.ReleaseKey(key);
	}

	/// <summary>Puts a placeable from PlaceableObjects/PlaceableObject Prefabs on a tile, as the map generator does.</summary>
	GameObject Place(string name, MapCoordinate coord)
	{
		GameObject prefab = (GameObject)Resources.Load("PlaceableObjects/PlaceableObject Prefabs/" + name);
		prefab.GetComponent<LocatableObject>().location = coord;
		GameObject placed = (GameObject)Object.Instantiate(prefab);
		EngineHost.Step();
		return placed;
	}

	/// <summary>Lays an item on the map as a drop does.</summary>
	ItemPlaceable LayItem(string refID, MapCoordinate coord, int amount, int charges)
	{
		ItemPlaceable placeable = Place("Item", coord).GetComponent<ItemPlaceable>();
		placeable.item = new ItemInstance { itemData = ResourceCache.GetItemData(refID), amount = amount, currentCharges = charges };
		return placeable;
	}

	/// <summary>Waits turns on the hero's own tile until done (at most max turns); true if done.</summary>
	bool WaitTurnsUntil(System.Func<bool> done, int max)
	{
		for (int turn = 0; turn < max && !done(); turn++)
		{
			ClickMap(HeroAt);
		}
		return done();
	}

	/// <summary>Throws an item by its slot's number key at a tile: the pointer highlights the tile, a click throws.</summary>
	void ThrowAt(string refID, MapCoordinate coord)
	{
		PressSlotKey(hero.inventory.IndexOf(Find(hero.inventory, refID)));
		input.OnMapHovered(coord);
		ClickMap(coord);
	}

	/// <summary>A free, firm (not crumbling: those cannot be targeted) walkable tile at a Manhattan distance from a coordinate within the bounds.</summary>
	TileInstance FreeTileAt(MapCoordinate from, int min, int max)
	{
		return map.GetTilesWithinRadius(from, max).First(tile => map.IsTileEmpty(tile) && tile.blight == null && tile.groundEffect == null && !tile.terrainData.isCrumbleTile
			&& tile.coordinates.CalculateManhattanDistanceBetweenCoordinates(from) >= min && tile.coordinates.CalculateManhattanDistanceBetweenCoordinates(from) <= max);
	}

	/// <summary>Takes the level's enemies away, for jobs where fights would only get in the way.</summary>
	void RemoveEnemies()
	{
		foreach (EnemyInstance enemy in map.enemyHandler.enemies)
		{
			Object.Destroy(enemy.gameObject);
		}
		map.enemyHandler.enemies.Clear();
	}

	static ItemInstance Find(List<ItemInstance> items, string refID)
	{
		return items.Find(item => item.itemData.refID == refID);
	}

	[Fact]
	public void ItemsArePickedUpUsedWornThrownAndDroppedThroughTheInventoryPanel()
	{
		OpenLevel();
		UIItemHandler panel = GameObject.Find("UIItemHandler").GetComponent<UIItemHandler>();
		List<TileInstance> free = map.GetNeighbouringEmptyTiles(HeroAt);

		// Walking onto items picks them up; a second juice joins the first one's stack. (The start
		// tile is blight: stepping back on it would hurt and stop the hero.)
		MapCoordinate start = HeroAt;
		ItemPlaceable vigor = LayItem("item_vigor", free[0].coordinates, 1, 1);
		ClickMap(free[0].coordinates);
		Assert.True(vigor == null);
		MapCoordinate next = map.GetNeighbouringEmptyTiles(HeroAt).First(tile => tile.coordinates.CalculateManhattanDistanceBetweenCoordinates(HeroAt) == 1 && tile.coordinates != start).coordinates;
		LayItem("item_juice", next, 1, 1);
		ClickMap(next);
		Assert.Equal(2, Find(hero.inventory, "item_juice").amount);
		Assert.Equal(2, hero.inventory.Count);

		// Hovering a slot opens its info window; clicking it runs its first button: the potion heals and strengthens.
		hero.Health = 50;
		int strength = hero.TotalStrength;
		GameObject vigorSlot = panel.itemList[hero.inventory.IndexOf(Find(hero.inventory, "item_vigor"))].gameObject;
		EngineHost.Hover(vigorSlot, true);
		Assert.True(panel.itemInfoWindow.gameObject.activeSelf);
		Assert.Equal("x1", panel.itemInfoWindow.itemAmount.text);
		EngineHost.Click(vigorSlot);
		Settle();
		Assert.Equal(75, hero.Health);
		Assert.Equal(strength + 5, hero.TotalStrength);
		ItemInstance vigorItem = Find(hero.inventory, "item_vigor");
		Assert.Equal(0, vigorItem.currentCharges);
		Assert.False(vigorItem.CheckIfItemUsable());

		// Three turns of waiting bring the charge back.
		for (int turn = 0; turn < 3; turn++)
		{
			ClickMap(HeroAt);
		}
		Assert.Equal(1, vigorItem.currentCharges);

		// The juice heals too, and one leaves its stack.
		hero.Health = 50;
		GameObject juiceSlot = panel.itemList[hero.inventory.IndexOf(Find(hero.inventory, "item_juice"))].gameObject;
		EngineHost.Hover(juiceSlot, true);
		EngineHost.Click(juiceSlot);
		Settle();
		EngineHost.Hover(juiceSlot, false);
		Assert.True(hero.Health > 50);
		Assert.Equal(1, Find(hero.inventory, "item_juice").amount);

		// Wielding and wearing: the new ones are on, the old ones back in the bag.
		hero.AddToInventory(new ItemInstance { itemData = ResourceCache.GetItemData("item_blade") });
		hero.AddToInventory(new ItemInstance { itemData = ResourceCache.GetItemData("item_plating") });
		EngineHost.Run(1f);
		int defense = hero.defense;
		foreach (string refID in new[] { "item_blade", "item_plating" })
		{
			GameObject slot = panel.itemList[hero.inventory.IndexOf(Find(hero.inventory, refID))].gameObject;
			EngineHost.Hover(slot, true);
			EngineHost.Click(slot);
			Settle();
			EngineHost.Hover(slot, false);
		}
		Assert.Equal("item_blade", hero.weapon.itemData.refID);
		Assert.Equal(6, hero.minDamage);
		Assert.Equal("item_plating", hero.armor.itemData.refID);
		Assert.Equal(defense + 3, hero.defense);
		Assert.NotNull(Find(hero.inventory, "item_pipe"));
		Assert.NotNull(Find(hero.inventory, "item_jumpsuit"));
		Assert.Null(Find(hero.inventory, "item_blade"));

		// The pipe is wielded again from the bag; the blade goes back in it.
		GameObject pipeSlot = panel.itemList[hero.inventory.IndexOf(Find(hero.inventory, "item_pipe"))].gameObject;
		EngineHost.Hover(pipeSlot, true);
		EngineHost.Click(pipeSlot);
		Settle();
		EngineHost.Hover(pipeSlot, false);
		Assert.Equal("item_pipe", hero.weapon.itemData.refID);
		Assert.NotNull(Find(hero.inventory, "item_blade"));

		// Dropping the jumpsuit through its Drop button lays it on the hero's tile.
		GameObject suitSlot = panel.itemList[hero.inventory.IndexOf(Find(hero.inventory, "item_jumpsuit"))].gameObject;
		EngineHost.Hover(suitSlot, true);
		EngineHost.Click(suitSlot.GetComponent<UIInventoryItem>().hoverMenu.buttons[1].gameObject);
		Settle();
		Assert.Null(Find(hero.inventory, "item_jumpsuit"));
		ItemPlaceable dropped = map.GetTile(HeroAt).GetComponentInChildren<ItemPlaceable>();
		Assert.Equal("item_jumpsuit", dropped.item.itemData.refID);

		// A full bag says so and leaves the item on the map.
		List<ItemInstance> filler = new List<ItemInstance>();
		while (hero.inventory.Count + filler.Count < hero.maximumInventoryCapacity)
		{
			filler.Add(new ItemInstance { itemData = ResourceCache.GetItemData("item_pipe") });
		}
		hero.inventory.AddRange(filler);
		TileInstance last = map.GetNeighbouringEmptyTiles(HeroAt).First(tile => tile.placeableObjectInstance == null);
		ItemPlaceable blade = LayItem("item_blade", last.coordinates, 1, 0);
		ClickMap(last.coordinates);
		Assert.True(blade != null);
		Assert.Equal(Localization.instance.Get("worldText_inventoryFull"), GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().messagePanel.transform.Find("LabelParent/MessageLabel").GetComponent<UILabel>().text);

		hero.inventory.RemoveAll(filler.Contains);

		// A grenade of a stack of two thrown by its number key at a highlighted enemy hurts it; the second follows at once.
		hero.AddToInventory(new ItemInstance { itemData = ResourceCache.GetItemData("item_grenade"), amount = 2 });
		EngineHost.Run(1f);
		EnemyInstance enemy = map.enemyHandler.enemies[0];
		MapCoordinate near = map.GetTilesWithinRadius(HeroAt, 3).First(tile => map.IsTileEmpty(tile) && tile.characterOnTile == null && !tile.terrainData.isCrumbleTile).coordinates;
		enemy.GetComponent<LocatableObject>().location = near;
		int enemyHealth = enemy.Health;
		PressSlotKey(hero.inventory.IndexOf(Find(hero.inventory, "item_grenade")));
		input.OnMapHovered(near);
		ClickMap(near);
		Assert.True(enemy == null || enemy.Health < enemyHealth);
		Assert.Equal(1, Find(hero.inventory, "item_grenade").amount);
		ThrowAt("item_grenade", near);
		Assert.Null(Find(hero.inventory, "item_grenade"));
		// Used on the hero himself (the target overlay leaves his tile out), a grenade without buffs blasts him too.
		int heroHealth = hero.Health;
		ResourceCache.GetItemData("item_grenade").UseItem(new ItemInstance { itemData = ResourceCache.GetItemData("item_grenade") }, hero.gameObject, hero.gameObject);
		Assert.True(hero.Health < heroHealth);

		// A gun fired by its number key at a highlighted enemy: the bullet flies, the enemy is hurt, a charge is spent.
		enemy = map.enemyHandler.enemies.Last(other => other != null);
		enemy.GetComponent<LocatableObject>().location = near;
		enemyHealth = enemy.Health;
		hero.AddToInventory(new ItemInstance { itemData = ResourceCache.GetItemData("item_pistol"), currentCharges = 3 });
		EngineHost.Run(1f);
		PressSlotKey(hero.inventory.IndexOf(Find(hero.inventory, "item_pistol")));
		input.OnMapHovered(near);
		ClickMap(near);
		Assert.True(enemy != null && enemy.Health < enemyHealth);
		Assert.Equal(2, Find(hero.inventory, "item_pistol").currentCharges);

		// The hover-button table names methods its receivers have.
		foreach (HoverButtonData data in ((HoverButtonDataManager)Resources.Load("UI/HoverButtonData")).buttonDataList)
		{
			System.Type receiver = data.actionType == ButtonActionType.Take || data.actionType == ButtonActionType.Recycle ? typeof(HUBSurvivalKitUIManager) : typeof(UIItemHandler);
			Assert.NotNull(receiver.GetMethod(data.functionName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, System.Type.EmptyTypes, null));
		}
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void BuffsTickAndRefreshStatusChangesGroundEffectsHurtFireSpreadsToAshAndBlightGrows()
	{
		OpenLevel();
		MapCoordinate origin = HeroAt;
		// No enemies here: only the effects act on the hero.
		RemoveEnemies();
		Assert.True(Blight.Active);
		Assert.True(map.GetTile(origin).blight.isOrigin);

		// Far from the blight (it grows a ring every four turns and swallows ground effects), two potions: a buff applied, ticked, refreshed (not stacked) and expired; the status changed.
		MapCoordinate away = FreeTileAt(origin, 8, 10).coordinates;
		for (int click = 0; click < 5 && HeroAt != away; click++)
		{
			ClickMap(away);
		}
		Assert.Equal(away, HeroAt);
		hero.AddToInventory(new ItemInstance { itemData = ResourceCache.GetItemData("item_vigor"), currentCharges = 1 });
		hero.AddToInventory(new ItemInstance { itemData = ResourceCache.GetItemData("item_vigor"), currentCharges = 1 });
		EngineHost.Run(1f);
		int strength = hero.TotalStrength;
		Assert.Equal("Curious", hero.Status.statusData.statusName);
		PressSlotKey(1);
		Settle();
		Assert.Equal("Fearless", hero.Status.statusData.statusName);
		Assert.Single(hero.buffs);
		Assert.Equal(2, hero.buffs[0].turnsRemaining);
		Assert.Equal(strength + 5, hero.TotalStrength);
		ClickMap(HeroAt);
		Assert.Equal(1, hero.buffs[0].turnsRemaining);
		PressSlotKey(2);
		Settle();
		Assert.Single(hero.buffs);
		Assert.Equal(3, hero.buffs[0].turnsRemaining);
		Assert.Equal(strength + 5, hero.TotalStrength);
		Assert.True(WaitTurnsUntil(() => hero.buffs.Count == 0, 3));
		Assert.Equal(strength, hero.TotalStrength);

		// Acid thrown on a tile hurts the hero stepping onto it and again while he stays; it wears off.
		hero.AddToInventory(new ItemInstance { itemData = ResourceCache.GetItemData("item_acid"), currentCharges = 1 });
		EngineHost.Run(1f);
		MapCoordinate acid = map.GetNeighbouringEmptyTiles(HeroAt).First(tile => tile.coordinates.CalculateManhattanDistanceBetweenCoordinates(HeroAt) == 1 && tile.blight == null && !tile.terrainData.isCrumbleTile).coordinates;
		ThrowAt("item_acid", acid);
		Assert.NotNull(map.GetTile(acid).groundEffect);
		int health = hero.Health;
		ClickMap(acid);
		Assert.True(hero.Health <= health - 5);
		health = hero.Health;
		ClickMap(HeroAt);
		Assert.True(hero.Health <= health - 5);
		Assert.True(WaitTurnsUntil(() => map.GetTile(acid).groundEffect == null, 3));

		// A fire bomb on the grass: the fire spreads to flammable neighbours, burns the items lying there away, leaves ash and burns out.
		hero.AddToInventory(new ItemInstance { itemData = ResourceCache.GetItemData("item_firebomb"), currentCharges = 1 });
		EngineHost.Run(1f);
		TileInstance burning = FreeTileAt(HeroAt, 3, 4);
		List<ItemPlaceable> dropped = map.GetNeighbouringEmptyTiles(burning.coordinates).Where(tile => tile.terrainData.isFlammable && tile.blight == null).Select(tile => LayItem("item_acid", tile.coordinates, 1, 1)).ToList();
		ThrowAt("item_firebomb", burning.coordinates);
		Assert.IsType<Fire>(burning.groundEffect);
		// An item the fire spreads to burns in the flames for their second before it is gone.
		ItemPlaceable caught = null;
		for (int turn = 0; turn < 4 && caught == null; turn++)
		{
			input.OnMapClicked(HeroAt);
			EngineHost.RunUntil(() => (caught = dropped.Find(item => item != null && item.transform.Find("EnemyDeathFX(Clone)") != null)) != null, 3f);
		}
		EngineHost.Run(0.5f);
		Assert.True(caught != null);
		Settle();
		Assert.True(WaitTurnsUntil(() => burning.terrainData.refID == "Ash", 4));
		Assert.Contains(map.GetNeighbouringTiles(burning.coordinates), tile => tile.groundEffect is Fire);
		EngineHost.Run(1f);
		Assert.Contains(dropped, item => item == null);
		Assert.True(WaitTurnsUntil(() => burning.groundEffect == null && map.GetNeighbouringTiles(burning.coordinates).All(tile => !(tile.groundEffect is Fire)), 15));

		// By now the blight has grown rings around its origin.
		foreach (TileInstance tile in map.GetNeighbouringTiles(origin).Where(tile => (tile.GetMovementMask(false) & MovementMode.Walking) != 0))
		{
			Assert.Equal(1, tile.blight.depth);
			Assert.False(tile.blight.isOrigin);
		}
		Assert.True(map.GetTile(origin).blight.isOrigin);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void ALockerSpillsItsLootAMushroomBreaksIntoLootAndAGlyphGateOpensOnlyWithItsKey()
	{
		OpenLevel();
		List<TileInstance> around = map.GetNeighbouringEmptyTiles(HeroAt).Where(tile => tile.coordinates.CalculateManhattanDistanceBetweenCoordinates(HeroAt) == 1).ToList();

		// The locker spills its two items onto free tiles beside it.
		GameObject locker = Place("Locker", around[0].coordinates);
		ClickMap(around[0].coordinates);
		Assert.True(locker == null);
		List<string> spilled = map.GetNeighbouringTiles(around[0].coordinates).Select(tile => tile.GetComponentInChildren<ItemPlaceable>()).Where(item => item != null).Select(item => item.item.itemData.refID).ToList();
		Assert.Equal(new[] { "item_grenade", "item_juice" }, spilled.OrderBy(id => id));

		// The hero breaks the mushroom; its loot drops where it stood.
		GameObject mushroom = Place("Mushroom", around[1].coordinates);
		ClickMap(around[1].coordinates);
		Assert.True(mushroom == null);
		ItemPlaceable loot = around[1].GetComponentInChildren<ItemPlaceable>();
		Assert.Contains(loot.item.itemData.refID, new[] { "item_acid", "item_firebomb" });

		// Without the key the gate stays shut and says so; with it the key is spent and the gate opens.
		GameObject gate = Place("Glyph Gate", around[2].coordinates);
		ClickMap(around[2].coordinates);
		Assert.True(gate != null);
		Assert.Equal(MovementMode.None, around[2].GetMovementMask(true) & MovementMode.Walking);
		Assert.Equal(Localization.instance.Get("worldText_locked"), GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().messagePanel.transform.Find("LabelParent/MessageLabel").GetComponent<UILabel>().text);
		// The key is the level's brute's: fought near the hero, it drops it, and he picks it up.
		EnemyInstance brute = map.enemyHandler.enemies.Find(enemy => enemy.refID == "enemy_brute");
		brute.GetComponent<LocatableObject>().location = FreeTileAt(HeroAt, 2, 3).coordinates;
		for (int turn = 0; turn < 20 && brute != null; turn++)
		{
			ClickMap(brute.GetComponent<LocatableObject>().location);
		}
		ItemPlaceable key = map.Tiles.Select(tile => tile.GetComponentInChildren<ItemPlaceable>()).First(item => item != null && item.item.itemData.refID == "item_glyph_key");
		ClickMap(key.GetComponent<LocatableObject>().location);
		Assert.NotNull(Find(hero.inventory, "item_glyph_key"));
		ClickMap(around[2].coordinates);
		EngineHost.Run(1f);
		Assert.True(gate == null);
		Assert.Null(Find(hero.inventory, "item_glyph_key"));
		Assert.False(hero.turnHandler.lockTurn);
		ClickMap(around[2].coordinates);
		Assert.Equal(around[2].coordinates, HeroAt);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void ALootTableRollReachesEveryEntry()
	{
		LootTable table = (LootTable)Resources.Load("LootTables/MushroomLootTable");
		System.Random rnd = new System.Random(0);
		HashSet<string> seen = new HashSet<string>();
		for (int roll = 0; roll < 50; roll++)
		{
			seen.Add(table.GetItems(ref rnd)[0].itemData.refID);
		}
		Assert.Equal(2, seen.Count);
	}

	[Fact]
	public void SteppingOnAShrineOpensItsEventAndTheChosenOptionIsRolledAppliedAndAcknowledged()
	{
		// A first run: the level opens with the tutorial's start message, which holds the turns while it is up.
		OpenLevel(true);
		MapCoordinate start = HeroAt;
		MapCoordinate spot = FreeTileAt(HeroAt, 1, 1).coordinates;
		GameObject shrine = Place("Event Triggers/Shrine", spot);
		EventHandler events = map.eventHandler;
		EventPanelHandler panel = GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().eventPanel.GetComponent<EventPanelHandler>();
		GameObject startMessage = GameObject.Find("Incoming Messages").GetComponent<IncomingMessageHandler>().window;
		Assert.True(startMessage.activeSelf);
		input.OnMapClicked(spot);
		EngineHost.Run(1f);
		Assert.Equal(start, HeroAt);
		Assert.True(EngineHost.RunUntil(() => !startMessage.activeSelf, 5f));

		// Stepping on it: the panel offers the two options and the turns wait; a map click does nothing.
		input.OnMapClicked(spot);
		Assert.True(EngineHost.RunUntil(() => events.state == EventState.WaitingForResponse, 10f));
		Assert.Equal(spot, HeroAt);
		EngineHost.Run(1f);
		input.OnMapClicked(start);
		EngineHost.Run(1f);
		Assert.Equal(spot, HeroAt);
		Assert.True(panel.window.activeSelf);
		Assert.Equal("Leave", panel.option1Label.text);
		Assert.Equal("Lift (Strength 6)", panel.option2Label.text);
		Assert.True(hero.turnHandler.lockTurn);
		// A message that comes and goes while the event asks leaves the turns waiting on the event.
		IncomingMessageInfo hint = new IncomingMessageInfo();
		hint.message = "Hint";
		GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowIncomingMessage(hint);
		EngineHost.Run(5f);
		Assert.True(hero.turnHandler.lockTurn);

		// Lifting rolls strength plus a fate bonus against 6, which the hero passes; the roll, then the outcome, are shown.
		int strength = hero.TotalStrength;
		EngineHost.Click(panel.option2Button);
		EngineHost.Run(0.5f);
		Assert.Equal(EventState.WaitingForTestAcknowledgement, events.state);
		Assert.Equal("Strength " + events.heroTestValue + " / 6", panel.textLabel.text);
		Assert.True(events.passedTest);
		EngineHost.Click(panel.continueButton);
		EngineHost.Run(0.5f);
		Assert.Equal(EventState.WaitingForResultAcknowledgement, events.state);
		Assert.Equal("The stone rises; you feel stronger.", panel.textLabel.text);
		Assert.Equal(strength + 2, hero.TotalStrength);

		// Acknowledged: the event ends, the shrine is used up and the hero may move again.
		EngineHost.Click(panel.continueButton);
		Settle();
		Assert.Equal(EventState.NoEvent, events.state);
		Assert.False(panel.window.activeSelf);
		Assert.True(shrine == null);
		Assert.False(hero.turnHandler.lockTurn);
		MapCoordinate next = FreeTileAt(HeroAt, 1, 1).coordinates;
		ClickMap(next);
		Assert.Equal(next, HeroAt);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void APupFromAnItemFollowsTheHeroIsSavedWithHimAndASecondOneAsksToSwap()
	{
		OpenLevel();
		RemoveEnemies();
		hero.AddToInventory(new ItemInstance { itemData = ResourceCache.GetItemData("item_pup") });
		hero.AddToInventory(new ItemInstance { itemData = ResourceCache.GetItemData("item_pup") });
		EngineHost.Run(1f);

		// The first pup comes out beside the hero as his companion.
		PressSlotKey(1);
		Settle();
		Assert.Equal("Pup", hero.companion.name);
		EnemyInstance pup = hero.companion.instance.GetComponent<EnemyInstance>();
		Assert.Same(pup, map.enemyHandler.follower);
		Assert.True(pup.isFollower);

		// It follows him across the room.
		MapCoordinate far = FreeTileAt(HeroAt, 4, 4).coordinates;
		for (int click = 0; click < 3 && HeroAt != far; click++)
		{
			ClickMap(far);
		}
		ClickMap(HeroAt);
		Assert.True(pup.GetComponent<LocatableObject>().location.CalculateManhattanDistanceBetweenCoordinates(HeroAt) <= 2);

		// A second pup asks whether to swap; yes sends the first away and the new one follows.
		PressSlotKey(1);
		EngineHost.Run(1.5f);
		GameObject panel = GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().companionPanel;
		Assert.True(panel.activeSelf);
		Assert.True(hero.turnHandler.lockTurn);
		EngineHost.Click(panel.transform.Find("Yes").gameObject);
		Settle();
		Assert.False(panel.activeSelf);
		Assert.False(hero.turnHandler.lockTurn);
		Assert.NotSame(pup, map.enemyHandler.follower);
		Assert.Same(hero.companion.instance, map.enemyHandler.follower.gameObject);
		Assert.True(pup == null || pup.aiState == EnemyAIState.Dead);
		Assert.Null(Find(hero.inventory, "item_pup"));
		Assert.Equal(0, EngineHost.ErrorCount);

		// Saved with him: the next level brings the pup along beside him.
		GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().SaveGlobalData();
		Scenes.Open("level");
		EngineHost.Run(1f);
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		Assert.Equal("Pup", hero.companion.name);
		Assert.Same(hero.companion.instance.GetComponent<EnemyInstance>(), map.enemyHandler.follower);
		Assert.Equal(1, hero.companion.instance.GetComponent<LocatableObject>().location.CalculateChebyshevDistanceBetweenCoordinates(HeroAt));
		Assert.Equal(0, EngineHost.ErrorCount);
	}
}

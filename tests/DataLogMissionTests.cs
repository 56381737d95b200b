using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Jobs 21 and 22: the data log and its research levels; the missions and the daily challenge.</summary>
public class DataLogMissionTests
{
	/// <summary>A fresh home past the tutorial whose boot save names the mission; returns the Personal save folder.</summary>
	static string BootedHome(string missionIndex, string lastLogin, int dailyCompleted)
	{
		string saves = TestHome.PastTutorial(missionIndex);
		BootSaveData save = new BootSaveData();
		save.Load();
		save.lastLocalLogin = lastLogin;
		save.dailyChallengeCompleted = dailyCompleted;
		save.Save();
		NewDataEntryBannerAnimation.justLeveledUpResearch = false;
		PlaceablesManager.Placeables.Clear();
		return saves;
	}

	static HeroInstance Hero()
	{
		return GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
	}

	/// <summary>The player clicks a button of the discovery banner (Continue or Open Gift), then frames run.</summary>
	static void ClickBanner(string button)
	{
		EngineHost.Click(GameObject.Find("New Data Banner").transform.Find(button).gameObject);
		EngineHost.Run(0.2f);
	}

	/// <summary>No error logged; else the errors are the failure message.</summary>
	static void NoErrors()
	{
		Assert.True(EngineHost.ErrorCount == 0, string.Join("\n", EngineHost.Log.FindAll(line => line.StartsWith("[error]"))));
	}

	static DataLogEntry.DataEntryStatus Status(List<DataLogEntry> entries, string refID)
	{
		return entries.Find(entry => entry.refID == refID).status;
	}

	static List<string> RefIDs(List<DataLogEntry> entries)
	{
		return entries.ConvertAll(entry => entry.refID);
	}

	/// <summary>Discovers the next undiscovered weapon or armour, as equipping it does; the banner shows, then the player continues.</summary>
	static void DiscoverNextItem()
	{
		DataLogEntry weapon = DataLogManager.weaponsList.Find(entry => entry.status == DataLogEntry.DataEntryStatus.undiscovered);
		if (weapon != null)
			DataLogManager.DiscoverWeapon(weapon.refID);
		else
			DataLogManager.DiscoverArmor(DataLogManager.armorList.Find(entry => entry.status == DataLogEntry.DataEntryStatus.undiscovered).refID);
		EngineHost.Run(2f);
		ClickBanner("Continue");
	}

	[Fact]
	public void DiscoveriesPayCrystalsRaiseTheResearchLevelGiveItsRewardAndAreSavedAndViewed()
	{
		string saves = BootedHome(string.Empty, string.Empty, 0);
		Scenes.Open("level");
		// A hub feature of the scene, kept off until research switches it on.
		PlaceableToggler inventor = new GameObject("Inventor").AddComponent<PlaceableToggler>();
		inventor.refID = "hub_inventor";
		// A click on the log while the hero arrives (turns locked) leaves it shut, its grey background off.
		EngineHost.Step();
		EngineHost.Click(GameObject.Find("DataLog Icon"));
		DataLogUI log = GameObject.Find("DataLogUI").GetComponent<DataLogUI>();
		Assert.False(log.dataLogWindow.activeSelf);
		Assert.False(log.greyBackground.activeSelf);
		EngineHost.Run(1f);

		// The lists come from the assets; the level's theme was discovered on arrival, beside the
		// consumables discovered from the start.
		Assert.Contains("Theme_Grass", RefIDs(DataLogManager.themesList));
		Assert.Contains("enemy_brute", RefIDs(DataLogManager.enemyList));
		Assert.Contains("item_pipe", RefIDs(DataLogManager.weaponsList));
		Assert.Contains("item_jumpsuit", RefIDs(DataLogManager.armorList));
		Assert.Equal(DataLogEntry.DataEntryStatus.newlyDiscovered, Status(DataLogManager.consumablesList, "item_juice"));
		Assert.Equal(DataLogEntry.DataEntryStatus.discovered, Status(DataLogManager.themesList, "Theme_Grass"));
		Assert.Equal(5, Hero().Crystal);
		Assert.False(inventor.gameObject.activeSelf);
		// This banner brought no research level: its gift button holds nothing and the banner closes.
		ClickBanner("Open Gift");
		ClickBanner("Continue");
		Assert.Null(GameObject.Find("New Data Banner"));
		NoErrors();
		while (DataLogManager.countDiscoveredEntries() < 4)
		{
			DiscoverNextItem();
		}
		Assert.Equal(0, DataLogManager.ResearchLevel());

		// The fifth entry, an enemy, reaches research level 1: the banner offers the gift, the item goes to storage.
		string enemy = DataLogManager.enemyList[0].refID;
		int crystals = Hero().Crystal;
		DataLogManager.DiscoverEnemy(enemy);
		Assert.Equal(crystals + 5, Hero().Crystal);
		Assert.Equal(DataLogEntry.DataEntryStatus.newlyDiscovered, DataLogManager.enemyList[0].status);
		EngineHost.Run(2f);
		Assert.Equal("Research level 1", GameObject.Find("New Data Banner").GetComponent<NewDataEntryBannerAnimation>().levelReachedLabel.text);
		ClickBanner("Open Gift");
		ClickBanner("Continue");
		MetaGameData meta = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
		Assert.Equal("item_grenade", meta.metaInventory[0].itemData.refID);

		// Level 2 switches the hub feature on; level 3 is the last; a discovery past it gives nothing more.
		DiscoverNextItem();
		Assert.True(inventor.gameObject.activeSelf);
		DiscoverNextItem();
		DiscoverNextItem();
		Assert.Equal(3, DataLogManager.ResearchLevel());
		Assert.Single(meta.metaInventory);

		// The player opens the log and the enemies tab: the first enemy is shown and marked viewed.
		EngineHost.Click(GameObject.Find("DataLog Icon"));
		Assert.True(log.dataLogWindow.activeSelf);
		EngineHost.Click(log.tabList[1]);
		EngineHost.Step();
		Assert.Equal(DataLogManager.enemyList.Count, log.targetGrid.transform.childCount);
		Assert.Equal(Localization.instance.Get(enemy + "_name"), log.titleLabel.text);
		Assert.Equal(DataLogEntry.DataEntryStatus.discovered, DataLogManager.enemyList[0].status);
		// Every tab has entries from the assets (events from the event triggers, the pup, the pistol) and shows one icon an entry, the first entry opened (an unknown one as "?????").
		List<DataLogEntry>[] lists = { DataLogManager.themesList, DataLogManager.enemyList, DataLogManager.eventsList, DataLogManager.companionsList, DataLogManager.weaponsList, DataLogManager.armorList, DataLogManager.consumablesList, DataLogManager.gunsList };
		Assert.Contains("event_shrine", RefIDs(DataLogManager.eventsList));
		Assert.Contains("companion_pup", RefIDs(DataLogManager.companionsList));
		Assert.Contains("item_pistol", RefIDs(DataLogManager.gunsList));
		for (int tab = 0; tab < 8; tab++)
		{
			EngineHost.Click(log.tabList[tab]);
			EngineHost.Step();
			Assert.Equal(lists[tab].Count, log.targetGrid.transform.childCount);
			Assert.Equal(lists[tab][0].status == DataLogEntry.DataEntryStatus.undiscovered ? "?????" : lists[tab][0].name, log.titleLabel.text);
		}
		NoErrors();

		// The log is read back from DataLogEnc.sav when the next level starts.
		Assert.True(File.Exists(Path.Combine(saves, DataLogManager.SaveFileName)));
		Scenes.Open("level");
		EngineHost.Run(1f);
		Assert.Equal(DataLogEntry.DataEntryStatus.discovered, Status(DataLogManager.enemyList, enemy));
		Assert.Equal(3, DataLogManager.ResearchLevel());
		Assert.Null(GameObject.Find("New Data Banner"));
		NoErrors();
	}

	/// <summary>The mission selector as the hub's teleporter shows it; returns its first mission card.</summary>
	static MissionInfoLogic OpenMissionSelector()
	{
		GameObject selector = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/MissionSelectorPrefab"));
		EngineHost.Run(0.5f);
		return selector.transform.Find("Window/Scroll/Grid").GetChild(0).GetComponent<MissionInfoLogic>();
	}

	[Fact]
	public void TheHubOffersTheDailyChallengeOnANewDayAndGoStartsItWithItsKitSeededAndLogged()
	{
		BootedHome(string.Empty, DateTime.Today.AddDays(-1).ToString(), 1);
		Scenes.Open("hubscene");
		EngineHost.Run(1f);

		// The hero steps on the hub's teleporter: the mission selector opens with the daily challenge.
		HeroInstance hero = Hero();
		GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().teleporter.GetComponent<TeleportLogic>().OnInteract(hero.gameObject);
		EngineHost.Run(0.5f);
		MissionInfoLogic card = GameObject.FindGameObjectWithTag("MissionSelector").transform.Find("Window/Scroll/Grid").GetChild(0).GetComponent<MissionInfoLogic>();
		Assert.Equal("Daily Challenge", card.titleLabel.text);
		Assert.True(card.goButton.activeSelf);
		EngineHost.Click(card.goButton);

		BootSaveData save = new BootSaveData();
		save.Load();
		Assert.Equal("Mission_Daily", save.currentMissionIndex);
		Assert.Equal(1, save.dailyChallengeCompleted);
		Assert.Equal(DateTime.Today.ToString(), save.lastLocalLogin);
		Assert.Equal("item_grenade", hero.inventory[0].itemData.refID);
		Assert.Equal(3, hero.inventory[0].amount);

		// The load screen, then the daily's first level, seeded from the day; its kit enters the log.
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count >= 3, 10f));
		EngineHost.Run(1f);
		Assert.Equal(new[] { "hubscene", "loadscreen", "level" }, EngineHost.LoadedScenes);
		Assert.Equal(MissionType.DailyChallenge, MissionSelectorManager.currentMissionInfo.missionType);
		Assert.Equal(save.dailyChallengeSeed + 1, SceneLoader.Seed);
		Assert.Equal(DataLogEntry.DataEntryStatus.newlyDiscovered, Status(DataLogManager.weaponsList, "item_pipe"));
		Assert.Equal(DataLogEntry.DataEntryStatus.undiscovered, Status(DataLogManager.armorList, "item_jumpsuit"));
		ClickBanner("Continue");
		Assert.Equal(DataLogEntry.DataEntryStatus.newlyDiscovered, Status(DataLogManager.armorList, "item_jumpsuit"));
		ClickBanner("Continue");
		Assert.Null(GameObject.Find("New Data Banner"));
		NoErrors();

		// The same day the daily is not offered again.
		GameObject selector = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/MissionSelectorPrefab"));
		EngineHost.Run(0.5f);
		card = selector.transform.Find("Window/Scroll/Grid").GetChild(0).GetComponent<MissionInfoLogic>();
		Assert.False(card.goButton.activeSelf);
		Assert.True(card.dailyChallengeStatusLabel.gameObject.activeSelf);
	}

	/// <summary>A run of the mission saved at a depth (by default its last, 10), the level opened and its first banner closed.</summary>
	static HeroInstance OpenLastLevel(string missionIndex, int depth = 10)
	{
		string saves = BootedHome(missionIndex, DateTime.Today.ToString(), 1);
		File.WriteAllText(Path.Combine(saves, HeroInstance.heroSaveFileName), StringCipher.Encrypt("{hero : {skin : HeroRig, location : (0;0), levelDepth : " + depth + ", health : 80, totalTiles : 0, tempStrength : 0, tempWits : 0, tempFate : 0, buffs : [], inventory : [], discoveredItems : []}}", "elephant"));
		Scenes.Open("level");
		EngineHost.Run(1f);
		ClickBanner("Continue");
		return Hero();
	}

	[Fact]
	public void AFinishedMissionIsRecordedAndAFinishedDailyChallengeAwardsCrystalsAMedalAndItsKitBothBackToTheHub()
	{
		// The plain mission's last teleporter: its complete panel, recorded for the selector, and back to the hub.
		HeroInstance hero = OpenLastLevel("Mission_Survey");
		GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().teleporter.GetComponent<TeleportLogic>().OnInteract(hero.gameObject);
		EngineHost.Run(3f);
		GameObject complete = GameObject.Find("Mission Complete/Window");
		Assert.Equal("Mission Complete", complete.transform.Find("Title").GetComponent<UILabel>().text);
		EngineHost.Click(complete.transform.Find("Return").gameObject);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "hubscene", 10f));
		EngineHost.Run(1f);
		Assert.Equal(new[] { "level", "hubloadscreen", "hubscene" }, EngineHost.LoadedScenes);
		NoErrors();
		GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().teleporter.GetComponent<TeleportLogic>().OnInteract(Hero().gameObject);
		EngineHost.Run(0.5f);
		Assert.True(GameObject.FindGameObjectWithTag("MissionSelector").GetComponent<MissionSelectorManager>().missions.Find(mission => mission.refID == "Mission_Survey").hasReceivedFirstReward);
		NoErrors();

		// The daily challenge's.
		hero = OpenLastLevel("Mission_Daily");
		int crystals = hero.Crystal;

		GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().teleporter.GetComponent<TeleportLogic>().OnInteract(hero.gameObject);
		EngineHost.Run(3f);
		DailyChallengeCompleteHandler panel = GameObject.Find("Daily Challenge Complete").GetComponent<DailyChallengeCompleteHandler>();
		Assert.Equal("Daily Challenge Complete", panel.titleLabel.text);
		Assert.Equal("Platinum Medallion", panel.medallionLabel.text);
		Assert.Equal("40", panel.crystalAmountLabel.text);
		Assert.Equal("10/10 distances", panel.distanceLabel.text);
		Assert.Equal(crystals + 40, hero.Crystal);
		Assert.True(panel.itemRewardObject.activeSelf);

		EngineHost.Click(panel.returnButton);
		EngineHost.Step();
		Assert.Equal(new[] { "level", "hubloadscreen" }, EngineHost.LoadedScenes.GetRange(0, 2));
		Assert.Equal("item_grenade", hero.inventory[0].itemData.refID);
		Assert.Equal(0, hero.levelDepth);
		NoErrors();

		// A daily whose last level is 5, cleared: the kit it shows is the kit the hero gets.
		hero = OpenLastLevel("Mission_Daily", 5);
		MissionSelectorManager.currentMissionInfo.finalLevel = 5;
		GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().FinalLevel = 5;
		GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().teleporter.GetComponent<TeleportLogic>().OnInteract(hero.gameObject);
		// Return clicked before the kit is shown waits for it: nothing is granted or loaded yet.
		Assert.True(EngineHost.RunUntil(() => GameObject.Find("Daily Challenge Complete") != null, 5f));
		panel = GameObject.Find("Daily Challenge Complete").GetComponent<DailyChallengeCompleteHandler>();
		EngineHost.Step();
		EngineHost.Click(panel.returnButton);
		EngineHost.Step();
		Assert.Equal(new[] { "level" }, EngineHost.LoadedScenes);
		NoErrors();
		EngineHost.Run(3f);
		Assert.Equal("Daily Challenge Complete", panel.titleLabel.text);
		Assert.True(panel.itemRewardObject.activeSelf);
		EngineHost.Click(panel.returnButton);
		EngineHost.Step();
		Assert.NotNull(hero.weapon.itemData);
		Assert.Same(panel.weapon.itemStack, hero.weapon);
		Assert.Same(panel.item.itemStack, hero.inventory[0]);
		NoErrors();
	}

	/// <summary>Records the callback of the daily reward panel.</summary>
	public class RewardReceiver : MonoBehaviour
	{
		public int calls;

		void OnRewardTaken()
		{
			calls++;
		}
	}

	[Fact]
	public void TheDailyRewardPanelOpensItsPresentAndCallsBackOnOk()
	{
		BootedHome(string.Empty, string.Empty, 0);
		Scenes.Open("level");
		EngineHost.Run(1f);
		ClickBanner("Continue");
		RewardReceiver receiver = new GameObject("Receiver").AddComponent<RewardReceiver>();
		GameObject panel = GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().dailyRewardPanel;
		ItemInstance juice = new ItemInstance();
		juice.itemData = (ItemData)Resources.Load("Items/Consumables/item_juice");
		panel.GetComponent<DailyRewardPanelHandler>().Initialize(30, juice, receiver.gameObject, "OnRewardTaken");

		Assert.Equal("30 crystals", panel.transform.Find("Crystals/Label").GetComponent<UILabel>().text);
		Assert.Equal("Juice", panel.transform.Find("Item/Label").GetComponent<UILabel>().text);
		EngineHost.Click(panel.transform.Find("Open").gameObject);
		EngineHost.Run(2f);
		Assert.True(panel.transform.Find("OK").gameObject.activeSelf);
		EngineHost.Click(panel.transform.Find("OK").gameObject);
		Assert.False(panel.activeSelf);
		Assert.Equal(1, receiver.calls);

		// The next present is crystals only: the juice is no longer shown, before or after opening.
		panel.GetComponent<DailyRewardPanelHandler>().Initialize(10, null, receiver.gameObject, "OnRewardTaken");
		Assert.False(panel.transform.Find("Item").gameObject.activeSelf);
		EngineHost.Click(panel.transform.Find("Open").gameObject);
		EngineHost.Run(2f);
		Assert.False(panel.transform.Find("Item").gameObject.activeSelf);
		Assert.True(panel.transform.Find("Crystals").gameObject.activeSelf);
		NoErrors();
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene table: for each scene name the code loads, the few root objects the scene holds, with
/// their inspector fields pointing at assets in 001_part/Resources. Scenes with no script here open
/// empty. The tests open scenes through this same table.
/// </summary>
public static class Scenes
{
	static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
	{
		{ "boot", Boot },
		{ "loadscreen", LoadScreen },
		{ "hubloadscreen", HubLoadScreen },
		{ "level", () => Level(null) },
		{ "tutoriallevel", () => Level((TextAsset)Resources.Load("Levels/TutorialMap")) },
		{ "hubscene", () => Level((TextAsset)Resources.Load("Levels/HubMap"), true) },
		// The title screen has no script in the repo: it opens empty.
		{ "titlescreen", () => { } },
		// No script in the repo names this scene: the title screen (not in the repo) opens it.
		{ "credits", Credits },
	};

	/// <summary>The two splash logos, the audio object (off until the boot switches it on) and the boot manager.</summary>
	static void Boot()
	{
		GameObject secondLogo = new GameObject("FenlenoLogo");
		secondLogo.SetActive(false);
		GameObject firstLogo = new GameObject("GalroRel");
		GameObject audio = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Audio/AudioInit"));
		audio.name = "AudioInit";

		BootStrapManager boot = Root<BootStrapManager>("BootStrapManager");
		boot.fenlenoLogo = secondLogo;
		boot.galroRel = firstLogo;
		boot.audioInitPrefab = audio;
		boot.gameObject.SetActive(true);
	}

	static void LoadScreen()
	{
		LevelLoader loader = Root<LevelLoader>("LevelLoader");
		loader.levelName = "level";
		loader.gameObject.SetActive(true);
	}

	static void HubLoadScreen()
	{
		HubLoadScreenHandler handler = Root<HubLoadScreenHandler>("HubLoadScreen");
		handler.inventorPrefab = (GameObject)Resources.Load("UI/HubLoadScreenInventor");
		handler.inventorParent = new GameObject("InventorParent").transform;
		handler.gameObject.SetActive(true);

		LevelLoader loader = Root<LevelLoader>("LevelLoader");
		loader.levelName = "hubscene";
		loader.gameObject.SetActive(true);
	}

	/// <summary>The credits: the audio object and the scrolling credits screen.</summary>
	static void Credits()
	{
		GameObject audio = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Audio/AudioInit"));
		audio.name = "AudioInit";
		audio.SetActive(true);
		UnityEngine.Object.Instantiate(Resources.Load("UI/CreditsScreen"));
	}

	/// <summary>
	/// A level: the resource cache, the audio object, the SceneLoader (tagged, with its map generator)
	/// and the meta inventory. With a map file the level is read from it; without, it is generated.
	/// The hub is a level read from its map file with HUBMap set.
	/// </summary>
	static void Level(TextAsset mapFile, bool hubMap = false)
	{
		Root<ResourceCache>("ResourceCache").gameObject.SetActive(true);
		GameObject audio = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Audio/AudioInit"));
		audio.name = "AudioInit";
		audio.SetActive(true);

		SceneLoader loader = Root<SceneLoader>("SceneLoader");
		loader.gameObject.tag = "SceneLoader";
		loader.mapGenerator = loader.gameObject.AddComponent<MapGenerator>();
		loader.loadPath = string.Empty;
		loader.HubMapFile = mapFile;
		loader.HUBMap = hubMap;
		loader.themeSelector = (MapThemeSelector)Resources.Load("Map/ThemeSelector");
		loader.NPCShopLootTable = (LootTable)Resources.Load("LootTables/NPCShopLootTable");
		loader.MysteryItemLootTable = (LootTable)Resources.Load("LootTables/MysteryItemLootTable");
		loader.ItemSpriteTable = (ItemSpriteTable)Resources.Load("Items/ItemSpriteTable");
		loader.BackgroundHandler = (BackgroundHandler)Resources.Load("Backgrounds/BackgroundHandler");
		loader.gameObject.SetActive(true);

		MetaGameData meta = Root<MetaGameData>("MetaGameData");
		meta.gameObject.tag = "MetaGameData";
		meta.metaInventory = new List<ItemInstance>();
		meta.gameObject.SetActive(true);
	}

	/// <summary>
	/// A root object, inactive, holding one component: the caller sets its inspector fields, then
	/// switches it on, so Awake sees them as it does in a scene.
	/// </summary>
	static T Root<T>(string name) where T : Component
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		return root.AddComponent<T>();
	}

	/// <summary>Resets the engine and opens a scene by name.</summary>
	public static void Open(string name)
	{
		EngineHost.Reset();
		EngineHost.SceneBuilder = Build;
		EngineHost.LoadScene(name);
	}

	public static bool Build(string name)
	{
		Action build;
		if (!table.TryGetValue(name, out build))
			return false;
		build();
		return true;
	}

	/// <summary>Runs frames until no new scene loads for five seconds, or the seconds pass.</summary>
	public static void RunUntilSettled(float seconds)
	{
		float waited = 0f;
		while (waited < seconds)
		{
			int loads = EngineHost.LoadedScenes.Count;
			EngineHost.Run(5f);
			waited += 5f;
			if (EngineHost.LoadedScenes.Count == loads)
				break;
		}
	}
}

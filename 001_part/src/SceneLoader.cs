using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu ("Shattered Planet/Scene Loader")]
public class SceneLoader : MonoBehaviour 
{	
	#region References
	public int FinalLevel = 13;

	public MapInstance Map
	{ get { return mapInstance; } }

	public FogSystem Fog
	{ get { return fogSystem; } }

	public HeroInstance Hero
	{ get { return heroInstance; } }

	public TurnHandler TurnHandler
	{ get { return turnHandler; } }

	public EventHandler EventHandler
	{ get { return eventHandler; } }

	public EnemyHandler EnemyHandler
	{ get { return enemyHandler; } }

	public InGameFXHandler FXHandler
	{ get { return fxHandler; } }

	public PathRenderer PathRenderer
	{ get { return pathRenderer; } }

	public SocialPlatformManager SocialPlatformManager
	{ get { return socialPlatformManager; } }

	public ScreenshotManager ScreenshotManager
	{ get { return screenshotManager; } }
	
	public CheatManager CheatManager
	{ get { return cheatManager; } }
	
	public TextAsset HubMapFile;
	public MapThemeSelector themeSelector;
	public MissionInfo missionInfo;
	public static System.Random Rnd;
	
	private void OnDestroy()
	{
		fogSystem = null;
		heroInstance = null;
		turnHandler = null;
		eventHandler = null;
		fxHandler = null;
		pathRenderer = null;
		screenshotManager = null;
		socialPlatformManager = null;
		cheatManager = null;
    }

    public ItemInstance betaBonusItem;
    public ItemInstance gekkoCurrencyItem;

	#endregion
	
	#region Private Variables
	private MapInstance mapInstance;
	private MapRenderer mapRenderer;
	private FogSystem fogSystem;
	private HeroInstance heroInstance;
	private TurnHandler turnHandler;
	private EventHandler eventHandler;
	private EnemyHandler enemyHandler;
	private InGameFXHandler fxHandler;
	private PathRenderer pathRenderer;
	private SocialPlatformManager socialPlatformManager;
	private ScreenshotManager screenshotManager;
	private CheatManager cheatManager;
	#endregion
	
	#region Public Variables
	
	public string loadPath;
    public bool HUBMap = false;
	public MapGenerator mapGenerator;
	public LootTable NPCShopLootTable;
	public LootTable MysteryItemLootTable;
	[HideInInspector]
	public string nextLevelName = "loadscreen";
	
	//UI Objects
	private GameObject uiObject;
	private GameObject levelEndUIObject;
	
	public GameObject cloneUIObject;
	public GameObject petCloneUIObject;
	
	//Mission select ui object
	public GameObject missionSelectObject;
	
	public ItemSpriteTable ItemSpriteTable;
	public BackgroundHandler BackgroundHandler;

    private BootSaveData bootSaveData;

    public static string globalDataFileName = "globalDataEnc.sav";
	
	[HideInInspector]
	public static float version;
	public static bool isHD = false;

    private bool globalDataLoaded = false;
    private bool checkingConnection = false;

    public bool thereIsConnection = false;

    public static string currentSpecialEvent = "None";
    public static string gekkoEventOn = "no";
    public static DateTime gekkoEventEndDate = DateTime.Now;

    public static GiftInfo giftItemInfo = new GiftInfo();
    #endregion

    public static int Seed = 0;

    public static bool BlockKeyboardInput = false;
    public static bool BlockHoverUI = false;
	
	/// <summary>
	/// Initializes the TurnHandler, EventHandler, FXHandler, PathRenderer, HeroInstance, FogSystem and MapInstance
	/// We initialize EventHandler after TurnHandler so we can set the event handler reference in the turn handler
	/// We initialize FXHandler after the TurnHandler so we can set the turn handler reference in the fx handler
	/// We initialize PathRenderer here because we need to have the instances of the tiles already registered in the hero's collection of tiles in sight
	/// </summary>
	private void Start()
	{			
        bootSaveData = new BootSaveData();
        bootSaveData.Load();

        Init();

        PlayerPrefs.SetInt("GameSuspendedInPlay", 0);

        //Added this to make sure that all unused assets and resources are cleared up
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
	}

    void OnApplicationPause(bool p)
    {
        if (p)
        {
            Debug.Log("App Suspended");
        }
        else
        {

            Debug.Log("App Unsuspended");
        }
    }
	
	/// <summary>
	/// Initializes the core components of the game, namely the TurnHandler, EventHandler, FXHandler, PathRenderer, the HeroInstance, the FogSystem, the MapInstance and the InputHandler
	/// </summary>
	public void Init()
	{
        BlockKeyboardInput = true;

		Debug.Log ("Save path: " + System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + HeroInstance.heroSaveFileName);		

        bootSaveData = new BootSaveData();
        bootSaveData.Load();

		turnHandler = ((GameObject)Instantiate(ResourceCache.GetTurnHandlerPrefab())).GetComponent<TurnHandler>();
		eventHandler = ((GameObject)Instantiate(ResourceCache.GetEventHandlerPrefab())).GetComponent<EventHandler>();
		fxHandler = ((GameObject)Instantiate(ResourceCache.GetFXHandlerPrefab())).GetComponent<InGameFXHandler>();
		pathRenderer = ((GameObject)Instantiate(ResourceCache.GetPathRendererPrefab())).GetComponent<PathRenderer>();
		socialPlatformManager = ((GameObject)Instantiate(ResourceCache.GetSocialPlatformManagerPrefab())).GetComponent<SocialPlatformManager>();
		screenshotManager = ((GameObject)Instantiate(ResourceCache.GetScreenshotManagerPrefab())).GetComponent<ScreenshotManager>();
		cheatManager = ((GameObject)Instantiate(ResourceCache.GetCheatManagerPrefab())).GetComponent<CheatManager>();
		
		missionInfo = MissionSelectorManager.currentMissionInfo;
        if (missionInfo == null || missionInfo.refID == string.Empty)
        {
            GameObject selectPrefab = (GameObject)Instantiate(Resources.Load("UI/MissionSelectorPrefab"));
            Debug.Log("!!!CurrentMissionIndex!!!! - " + PlayerPrefs.GetString("CurrentMissionIndex"));
            missionInfo = selectPrefab.GetComponent<MissionSelectorManager>().missions.Find(mission => mission.refID == bootSaveData.currentMissionIndex);
            MissionSelectorManager.currentMissionInfo = missionInfo;
            if (missionInfo == null)
                missionInfo = new MissionInfo();

            DestroyImmediate(selectPrefab);
        }

        GameObject dataLogObj = ((GameObject)Instantiate(ResourceCache.GetDataLogManagerPrefab()));
        DataLogManager dataLog = dataLogObj.GetComponent<DataLogManager>();

        // Load tutorial panel only if tutorial wasn't finished
        if (bootSaveData.finishedTutorial != 1)
            Instantiate(ResourceCache.GetTutorialManagerPrefab());

        Dictionary<string, string> heroSavedData = JSONHelper.ConvertStringToDict(LoadFromFile(HeroInstance.heroSaveFileName));

        Environment env = Environment.Exterior;

        nextLevelName = "loadscreen";

		// This is the case when the level already exists in memory
		if (loadPath != string.Empty || HubMapFile != null)
		{
            Rnd = new System.Random();
            Dictionary<string, string> elements = (HubMapFile != null) ? JSONHelper.ConvertStringToDict(HubMapFile.text) : JSONHelper.ConvertStringToDict(LoadFromFile(loadPath));
			mapInstance = MapInstance.DeserializeFromString(elements["map"]);
			mapRenderer = mapInstance.GetComponent<MapRenderer>();
			env = mapInstance.environment;
			fogSystem = FogSystem.DeserializeFromString(elements["fog"]);
			
			mapInstance.fog = fogSystem;
			fogSystem.mapInstance = mapInstance;
			fogSystem.mapRenderer = mapRenderer;
			
			if (!HUBMap)
				fogSystem.GenerateFog();
            
            // A saved hero replaces the one in the level data only outside the hub and only once
            // the tutorial map is finished. Until then the level's own hero entry is used.
            if (heroSavedData != null && !HUBMap && bootSaveData.finishedTutorialMap == 1)
            {
				heroInstance = HeroInstance.DeserializeFromString(heroSavedData["hero"]);
            }
            else
            {
                string heroSerialized = elements["hero"];
                Dictionary<string, string> heroElements = JSONHelper.ConvertStringToDict(heroSerialized);

                if (HUBMap && File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + HeroInstance.heroSaveFileName))
                {
                    heroInstance = HeroInstance.DeserializeFromString(heroSavedData["hero"]);
                    Debug.Log("Loading hero data here for HUB");
                }
                else
                {
                    heroInstance = ((GameObject)Instantiate(ResourceCache.GetHeroPrefab())).GetComponent<HeroInstance>();
                    Debug.Log("Loading Default Hero in HUB");
                }

				heroInstance.GetComponent<LocatableObject>().location = MapCoordinate.FromString(heroElements["location"]);
            }

			enemyHandler = EnemyHandler.DeserializeFromString(elements["enemyHandler"]);
		}
		// In this case we are generating a new level
		else
		{
			mapInstance = ((GameObject)Instantiate(ResourceCache.GetMapPrefab())).GetComponent<MapInstance>();
			mapRenderer = mapInstance.GetComponent<MapRenderer>();
            if (heroSavedData != null)
            {
                heroInstance = HeroInstance.DeserializeFromString(heroSavedData["hero"]);
            }
            else
			{
                heroInstance = ((GameObject)Instantiate(ResourceCache.GetHeroPrefab())).GetComponent<HeroInstance>();
				heroInstance.startingLevel = heroInstance.level = 1;
				heroInstance.Status = new StatusInstance(ResourceCache.GetStatusData("Curious"));
			}

			heroInstance.SendMessage("OnHeroChanged", SendMessageOptions.DontRequireReceiver);
			enemyHandler = ((GameObject)Instantiate(ResourceCache.GetEnemyHandlerPrefab())).GetComponent<EnemyHandler>();
			
			if (missionInfo.themeSelector != null)
            {
                themeSelector = missionInfo.themeSelector;
                FinalLevel = missionInfo.finalLevel;
            }
			
			if (missionInfo.missionType == MissionType.DailyChallenge)
			{
				// A daily challenge uses a stored seed so every player gets the same maps that
				// day. If none is stored, the seed comes from today's UTC date, so everyone still
				// shares it. Adding levelDepth gives each depth its own map. For example, seed
				// 5000 at depth 3 gives Rnd seed 5003.
				int tempDC = bootSaveData.dailyChallengeSeed;
				if (tempDC == 0)
				{
					var today = DateTime.UtcNow.Date;
					 // Math.Abs throws OverflowException if the cast value is int.MinValue.
					 tempDC = Math.Abs((int)today.ToFileTime());
				}
				// Rnd must be seeded before GenerateMap runs, because generation draws from it.
				Rnd = new System.Random(tempDC + Hero.levelDepth);
				Seed = tempDC + Hero.levelDepth;
				mapGenerator.GenerateMap(mapInstance, enemyHandler, Hero, themeSelector.GetTheme(Hero.levelDepth), ResourceCache.GetTilePrefab());
			}
			else
			{
                // Normal runs pick a fresh seed in the range 0 to 99999998, since Range's upper
                // bound is excluded for ints. It is logged so a map can be reproduced.
                Seed = UnityEngine.Random.Range(0,99999999);
                Rnd = new System.Random(Seed);
                Debug.Log("Seed is " + Seed);
				// Load Unique levels
				if (heroInstance.levelDepth == FinalLevel && heroInstance.levelDepth != 0 && themeSelector != null)
                {
					mapGenerator.GenerateMap(mapInstance, enemyHandler, Hero, themeSelector.uniqueThemes[themeSelector.uniqueThemes.Count-1].theme, ResourceCache.GetTilePrefab());
                }
                else
                {
					mapGenerator.GenerateMap(mapInstance, enemyHandler, Hero, themeSelector.GetTheme(Hero.levelDepth), ResourceCache.GetTilePrefab());
                }
			}
			
			fogSystem = ((GameObject)Instantiate(ResourceCache.GetFogPrefab())).GetComponent<FogSystem>();
			
			mapInstance.fog = fogSystem;
			fogSystem.mapInstance = mapInstance;
			fogSystem.mapRenderer = mapRenderer;
			
			fogSystem.GenerateFog();
			
			env = mapInstance.environment;
		}

        MetaGameData metaInventory = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();

            metaInventory.LoadMetaInventory();

        Debug.Log("2");

        // Entering the hub resets the run: capacity drops to 3, depth goes to 1, the status
        // becomes Curious and discovered items are cleared.
        if (HUBMap)
		{
            heroInstance.maximumInventoryCapacity = 3;
            heroInstance.HUBMap = true;
            heroInstance.levelDepth = 1;
			heroInstance.Status = new StatusInstance(ResourceCache.GetStatusData("Curious"));
            heroInstance.discoveredItems.Clear();
			ItemSpriteTable.ResetAll();

            mapInstance.environment = Environment.Clone;
            env = Environment.Clone;

			ItemSpriteTable.ResetAll();

			missionSelectObject = (GameObject)Instantiate (ResourceCache.GetMissionSelectPrefab());
			
			AudioManager.TriggerEvent("Play_AmbientHub", AudioManager.instance.gameObject);

            // Items are gathered into a separate list first, because removing from the inventory
            // while indexing through it would skip entries.
            List<ItemInstance> tempRemovedItems = new List<ItemInstance>();
            
            for (int i = 0; i < heroInstance.inventory.Count; i++)
            {
                // If the item is supposed to be discarded in the hub, add it to a temporary list
                if (heroInstance.inventory[i].itemData.discardInHub)
                    tempRemovedItems.Add(heroInstance.inventory[i]);
            }

            // Afterwards loop through it and remove the item from the hero's inventory
            for (int i = 0; i < tempRemovedItems.Count; i++)
                heroInstance.inventory.Remove(tempRemovedItems[i]);

            if (PlayerPrefs.GetInt("JustFinishedGame") > 0)
            {
                PlayerPrefs.SetInt("JustFinishedGame", 0);
                PlayerPrefs.Save();
            }

                // Overflow past the hub capacity moves to the meta inventory, starting from the
                // last slot. A stackable item whose refID already exists there adds its amount to
                // that entry. Any other item is inserted at the front. For example, 5 items with
                // capacity 3 moves the last 2.
                if (heroInstance.inventory.Count > heroInstance.maximumInventoryCapacity)
                {
                    while (heroInstance.inventory.Count > heroInstance.maximumInventoryCapacity)
                    {
                        // Here we check if the result of the find is not null => this means the item already exists in the meta repository
                        // If this is the case, we need to add to the amount this time and not adding new to the global meta repository
                        if (metaInventory.metaInventory.Find(
                            it => it.itemData.refID == heroInstance.inventory[heroInstance.inventory.Count - 1].itemData.refID)
                            != null
                            && heroInstance.inventory[heroInstance.inventory.Count - 1].itemData.canBeStacked)
                        {
                            metaInventory.metaInventory.Find(
                                it => heroInstance.inventory[heroInstance.inventory.Count - 1].itemData.refID == it.itemData.refID)
                                .amount += heroInstance.inventory[heroInstance.inventory.Count - 1].amount;
                        }
                        else
                        {
                            // Here we want to inserting the object at the front of the meta inventory
                            metaInventory.metaInventory.Insert(0, heroInstance.inventory[heroInstance.inventory.Count - 1]);
                        }

                        // Remove the item from the hero
                        heroInstance.inventory.RemoveAt(heroInstance.inventory.Count - 1);
                    }

                    // Both files are saved right away, so the item transfer is not lost if the
                    // game stops before the next save.
                    SaveMetaInventory(MetaGameData.metaGameDataFileName);
                    SaveHero(HeroInstance.heroSaveFileName);
                }

                // The hub deletes the hero save, so the next run cannot restore the previous hero.
                // SaveHero later in Init writes a fresh one.
                if (File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + HeroInstance.heroSaveFileName))
                    File.Delete(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + HeroInstance.heroSaveFileName);
                
                // On the other hand, also has to reset stat changes from the previous level
                heroInstance.tempStrength = 0;
                heroInstance.tempWits = 0;
                heroInstance.tempFate = 0;
        }
        else
        {
            Blight.Active = true;
            // The blight is only active outside the hub. The origin-blight setup below depends on
            // this.
            AudioManager.PlayAmbientSound();
        }
        Debug.Log("3");
        // If the status is missing, lets just reassign it
        if (heroInstance.Status == null)
        {
            heroInstance.Status = new StatusInstance(ResourceCache.GetStatusData("Curious"));
        }

        //Instantiate and cache the background
        GameObject cachedBackground = BackgroundHandler.backgrounds.Find(background => background.environment == env).prefab;

        if (cachedBackground != null)
            Instantiate(cachedBackground);

		//Checking if there is connection
        StartCoroutine("InitializeNetwork");

        // GlobalVariables
        StartCoroutine("LoadGlobalVariables");
		// This runs synchronously, so hero name, research and class are loaded before the hub UI
		// and SaveHero below use them.
		LoadGlobalData();
        BlockHoverUI = false;

        // ATTENTION - HUB MAP OBJECT BEHAVIOR STARTS HERE
        if (HUBMap)
        {
            // Hub rule: class buffs are removed and ability uses are refilled before the clone UI
            // is set up.
            foreach (BuffData buff in heroInstance.classData.buffs)
            {
                heroInstance.RemoveBuff(buff);
            }
            heroInstance.abilityUses = heroInstance.maxAbilityUses;

			cloneUIObject = (GameObject)Instantiate(ResourceCache.GetCloneUIPrefab());
			
			cloneUIObject.transform.Find("Camera/CloningVatPanel").SendMessage("Initialize", SendMessageOptions.DontRequireReceiver);
			dataLog.clonePanel = cloneUIObject.transform.Find("Camera/CloningVatPanel").GetComponent<ClonePanelHandler>();

			petCloneUIObject = (GameObject)Instantiate(ResourceCache.GetPetCloneUIPrefab());
			
			petCloneUIObject.transform.Find("Camera/CloningVatPanel").SendMessage("Initialize", SendMessageOptions.DontRequireReceiver);
			dataLog.petClonePanel = petCloneUIObject.transform.Find("Camera/CloningVatPanel").GetComponent<PetClonePanelHandler>();
        }
        // ATTENTION - HUB MAP OBJECT BEHAVIOR ENDS HERE!

		uiObject = (GameObject)Instantiate(ResourceCache.GetUIPrefab());
		uiObject.SendMessage("HUBMap", HUBMap, SendMessageOptions.DontRequireReceiver);
		
        Debug.Log("4");
		//Setting up a reference of the dynamic objects in the scene to the MapInstance
		mapInstance.enemyHandler = enemyHandler;
		mapInstance.eventHandler = eventHandler;
		mapInstance.hero = heroInstance;
		
		//Setting up a reference of the dynamic objects in the scene to the HeroInstance
		heroInstance.turnHandler = turnHandler;
		heroInstance.pathRenderer = pathRenderer;
		
        // Setting up a reference of the dynamic objects in the scene to the InputHandler
        InputHandler inputHandler = heroInstance.transform.Find("Map Camera").GetComponent<InputHandler>();
		inputHandler.heroInstance = heroInstance;
		inputHandler.map = mapInstance;
		inputHandler.mapRenderer = mapRenderer;
		inputHandler.turnHandler = turnHandler;
		inputHandler.enemyHandler = enemyHandler;
		
		//Setting up a reference of the dynamic objects in the scene to the TurnHandler
		turnHandler.hero = heroInstance;
		turnHandler.eventHandler = eventHandler;
		turnHandler.enemyHandler = enemyHandler;
		turnHandler.groundEffectManager = mapInstance.GetComponent<GroundEffectManager>();
		
		//Setting up a reference of the dynamic objects in the scene to the EventHandler
		eventHandler.turnHandler = turnHandler;
		eventHandler.hero = heroInstance;

		//Setting up a reference of the dynamic objects in the scene to the FXHandler
		fxHandler.turnHandler = turnHandler;
		
		//Setting up a reference of the dynamic objects in the scene to the LevelUpPanelHandler
		GameObject levelUpPanelObj = GameObject.Find("Level Up Panel");
		fxHandler.FXLevelUp.GetComponent<DeactivateFXOnEnd>().triggerEventTarget = levelUpPanelObj;
		levelUpPanelObj.GetComponent<LevelUpPanelHandler>().hero = heroInstance;
		levelUpPanelObj.GetComponent<LevelUpPanelHandler>().turnHandler = turnHandler;
		
		ResourceCache.InitItemData();

		//We need to draw the fog when we have the instance of the map complete, that is, after all the data in the MapInstance has been set
		mapInstance.SendMessage("OnMapGenerated", SendMessageOptions.DontRequireReceiver);
		fogSystem.DrawFog();
        Debug.Log("5");
        //We need to initalize the path renderer when all the tiles in sight have a reference in the hero instance
        pathRenderer.Init();
		
		//Initializing cheat manager 
		cheatManager.hero = heroInstance;
		cheatManager.map = mapInstance;
		cheatManager.turnHandler = turnHandler;
		cheatManager.menuCollider = GameObject.Find("UI Root (2D)(Clone)/Camera/Anchor(Top Left)/DebugMenuCollider");
		cheatManager.inputHandler = inputHandler;
		
		if (Blight.Active && !HUBMap)
		{
			//Drawing a blight at the hero's location by default
			TileInstance heroTile = mapInstance.GetTile(heroInstance.GetComponent<LocatableObject>().location);
			
			if (heroTile != null)
			{
				// This assumes the blight just added lands at index 0 of groundEffects, so it is
				// the only effect present at this point.
				turnHandler.groundEffectManager.AddGroundEffect(null, Resources.Load("FX/Ground FX/blightGroundEffect") as GameObject , heroInstance.GetComponent<LocatableObject>().location, 0);
				//With this we ensure that no other blight of the depth of the blight that must've been instantiated by default is marked as origin 
				//this will get preserved even if the default blight is removed because of the lowest-depth origin rule
				((Blight)turnHandler.groundEffectManager.groundEffects[0]).isOrigin = true;
			}
		}

        if (!HUBMap) //Executed only if we are entering a map and not in the hub
        {
            //Assigning items to NPCs
            List<ItemInstance> forSaleItems = NPCShopLootTable.GetItems();
            // The shop takes only the first item from each loot table, so each table must return
            // at least one item. An amount or charge count of zero or less is raised to 1 or to
            // maxCharges, so the item is always sellable and usable.
            if (forSaleItems[0].amount <= 0)
                forSaleItems[0].amount = 1;

            if (forSaleItems[0].currentCharges <= 0)
                forSaleItems[0].currentCharges = forSaleItems[0].itemData.maxCharges;

            
            List<ItemInstance> forSaleMysteryItems = MysteryItemLootTable.GetItems();
            if (forSaleMysteryItems[0].amount <= 0)
                forSaleMysteryItems[0].amount = 1;

            if (forSaleMysteryItems[0].currentCharges <= 0)
                forSaleMysteryItems[0].currentCharges = forSaleMysteryItems[0].itemData.maxCharges;

            GameObject.Find("Shop Panel").GetComponent<ShopPanelManager>().normalItem = forSaleItems[0];
            GameObject.Find("Shop Panel").GetComponent<ShopPanelManager>().mysteryItem = forSaleMysteryItems[0];
            GameObject.Find("Shop Panel").GetComponent<ShopPanelManager>().SetupShop(false);
        }

        Debug.Log("6");
		// Entering the start tile fires its effects once the whole scene is wired. It needs a tile
		// at the hero's location, or this line throws.
		mapInstance.GetTile(heroInstance.GetComponent<LocatableObject>().location).OnEnter(heroInstance.gameObject);

		if (!HUBMap)
		{
			// Do a check to see if we have gone through the tutorial
			if (bootSaveData.finishedTutorialMap == 1)
			{
				DataLogManager.DiscoverTheme(mapInstance.theme);
				MissionSelectorManager.ShowLevelMessage(heroInstance.levelDepth); 
			}
			else
			{
				// test case for tutorial
				if (TutorialManagerLogic.instance != null)
				{
					TutorialManagerLogic.ShowTutorialMessage("TutorialLevel_Load");
				}

				Dictionary<string, string> tutorialParams = new Dictionary<string, string>();
				tutorialParams.Add("Gameplay Time", Time.realtimeSinceStartup.ToString());
				tutorialParams.Add("GlobalVarsVersion", version.ToString());
				FlurryReporter.LogEvent("Tutorial Level Has Loaded", tutorialParams);
				
				// Default to grasslands
				mapInstance.theme = "biome_grasslands";
				
				//Make enemies really weak for tutorial
				foreach (EnemyInstance e in enemyHandler.enemies)
				{
					e.health = 20;
					e.maxHealth = 20;
				}
			}
			
			// Saving everything
			SaveHero( HeroInstance.heroSaveFileName );
		}
		else
		{
			// Recover Hero Health
			heroInstance.health = heroInstance.maxHealth;
            if (TutorialManagerLogic.instance != null)
            {
                TutorialManagerLogic.ShowTutorialMessage("HUBLevel_Load");
            }
            SaveHero(HeroInstance.heroSaveFileName);
		}
		
		
		// Okay, initialize the objectives here
		for (int i=0; i < missionInfo.missionObjectives.Count; i++)
		{
			if (missionInfo.missionObjectives[i].objectiveType == ObjectiveType.KillEnemy)
			{
				EnemyInstance anything = enemyHandler.enemies.Find(e => e.refID == missionInfo.missionObjectives[i].refID);
				if (anything != null)
				{
					anything.isMissionObjective = true;
				}
			}
			else if (missionInfo.missionObjectives[i].objectiveType == ObjectiveType.HoldItem)
			{
				//OK, need to find if the item exists....
				for (int x=0; x < mapInstance.placeableObjects.Count; x++)
				{
					ItemPlaceable itemPlaceableAnything = mapInstance.placeableObjects[x].GetComponent<ItemPlaceable>();
					if (itemPlaceableAnything != null)
					{
						if (itemPlaceableAnything.item.itemData.refID == missionInfo.missionObjectives[i].refID)
						{
							itemPlaceableAnything.isMissionObjective = true;
							break; //otherwise just break out of the loop if it's found!
						}
					}
				}
			}
		}
		
		mapInstance.setupMapHiding();

		mapInstance.updateVisibleObject(heroInstance.GetComponent<LocatableObject>().location, true);
		
		AudioManager.PlayExploreMusic ();

        if (HUBMap)
        {
            DataLogManager.UnlockPermanentRewards();   
        }
        else
        {
            if (missionInfo.missionType == MissionType.DailyChallenge)
            {
                // Starter discoveries run only on the first depth of a daily challenge.
                if (heroInstance.levelDepth == 1)
                {
                    StartCoroutine("DiscoverDailyChallengeItems", heroInstance);
                }
            }
        }

        // bootSaveData is cleared here. SaveHero loads a new copy each time it runs.
        bootSaveData = null;

        StartCoroutine("ShowStartUpWindows");

        // Keyboard input stays blocked for the whole of Init. It is released only at this point,
        // and an exception partway through would leave it blocked.
        BlockKeyboardInput = false;
	}

    public IEnumerator InitializeNetwork()
    {
        StartCoroutine("TestConnection");
        while (checkingConnection)
        {
            yield return null;
        }

        if (!thereIsConnection || Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield break;
        }
    }

    /// <summary>
    /// Balance costs are always read from the bundled globalvars asset, whatever the connection
    /// result. The entries in each chart are added in dictionary order, which sets the cost order.
    /// A value that isn't an integer throws in int.Parse, and then globalDataLoaded never becomes
    /// true.
    /// </summary>
    public IEnumerator LoadGlobalVariables()
    {
        string serializedString = string.Empty;

        // Testing connection
        StartCoroutine("TestConnection");
        while (checkingConnection)
        {
            yield return null;
        }

        globalDataLoaded = false;

        // Default values
        serializedString = ((TextAsset)Resources.Load("globalvars")).text;

        // Setting values
        Dictionary<string, string> elements = JSONHelper.ConvertStringToDict(serializedString);

        Dictionary<string, string> healthChart = JSONHelper.ConvertStringToDict(elements["healthChart"]);
        heroInstance.healthCost = new List<int>();
        foreach (KeyValuePair<string, string> kvPair in healthChart)
        {
            heroInstance.healthCost.Add(int.Parse(kvPair.Value));
        }

        Dictionary<string, string> strChart = JSONHelper.ConvertStringToDict(elements["strChart"]);
        heroInstance.strCost = new List<int>();
        foreach (KeyValuePair<string, string> kvPair in strChart)
        {
            heroInstance.strCost.Add(int.Parse(kvPair.Value));
        }

        Dictionary<string, string> witsChart = JSONHelper.ConvertStringToDict(elements["witsChart"]);
        heroInstance.witsCost = new List<int>();
        foreach (KeyValuePair<string, string> kvPair in witsChart)
        {
            heroInstance.witsCost.Add(int.Parse(kvPair.Value));
        }

        // Special event
        if (elements.ContainsKey("CurrentSpecialEvent"))
        {
            currentSpecialEvent = elements["CurrentSpecialEvent"];
        }

        // Gift Item
        if (heroInstance.HUBMap)
        {
            string giftItemSerialized = string.Empty;

            // A localized gift event is used when one exists, and the English one is the fallback.
            // If neither exists, the previous giftItemInfo is kept.
            switch (Localization.instance.currentLanguage)
            {
                case "French":
                    if (elements.ContainsKey("GiftItemEventFR"))            // Check if there is any French event in the globalvars.
                    {
                        giftItemSerialized = elements["GiftItemEventFR"];
                    }
                    else if (elements.ContainsKey("GiftItemEvent"))         // else check if theres an English event there
                    {
                        giftItemSerialized = elements["GiftItemEvent"];     // if there is, display it
                    }
                    break;
                case "Russian":
                    if (elements.ContainsKey("GiftItemEventRU"))            // Check if there is any Russian event in the globalvars.
                    {
                        giftItemSerialized = elements["GiftItemEventRU"];
                    }
                    else if (elements.ContainsKey("GiftItemEvent"))         // else check if theres an English event there
                    {
                        giftItemSerialized = elements["GiftItemEvent"];     // if there is, display it
                    }
                    break;
                default:
                    if (elements.ContainsKey("GiftItemEvent"))
                    {
                        giftItemSerialized = elements["GiftItemEvent"];
                    }
                    break;
            }

            if (giftItemSerialized != string.Empty)
            {
                giftItemInfo = GiftInfo.DeserializeFromString(giftItemSerialized);
            }
        }

        globalDataLoaded = true;
    }

	// DAILY CHALLENGE METHODS!
	public static bool CheckDailyLoginLocally()
	{
		BootSaveData bootSaveData = new BootSaveData();
		bootSaveData.Load();
		if (bootSaveData.lastLocalLogin.Trim() != string.Empty)
		{
			Debug.Log (bootSaveData.lastLocalLogin);
			DateTime oldDate = System.Convert.ToDateTime(bootSaveData.lastLocalLogin);
			if (System.DateTime.Today > oldDate)
			{
				bootSaveData.lastLocalLogin = System.DateTime.Today.ToString();
				bootSaveData.dailyChallengeCompleted = 0;
				bootSaveData.Save();
				return true;
			}
			return false;
		}
		else
		{
			bootSaveData.lastLocalLogin = System.DateTime.Today.ToString();
			bootSaveData.dailyChallengeCompleted = 0;
			bootSaveData.Save();
			return true;
		}
	}
	
	/// <summary>
	/// Each discovery waits for the banner animation to end before the next begins, so the banners
	/// do not overlap. This needs a weapon, armor and at least one inventory item.
	/// </summary>
	public IEnumerator DiscoverDailyChallengeItems(HeroInstance hero)
	{
		if (hero != null)
		{
			NewDataEntryBannerAnimation anim = (GameObject.Find("DataLogUI").GetComponent<DataLogUI>()).newDataDiscoveredAni.GetComponent<NewDataEntryBannerAnimation>();
			DataLogManager.DiscoverWeapon(hero.weapon.itemData.refID);
			while (anim.EndAnimation == false) yield return null;
			DataLogManager.DiscoverArmor(hero.armor.itemData.refID);
			while (anim.EndAnimation == false) yield return null;
			DataLogManager.DiscoverConsumable(hero.inventory[0].itemData.refID);
		}
	}

    public IEnumerator ShowStartUpWindows()
    {
        while (checkingConnection)
        {
            yield return null;
        }
        // The server time is checked only after TestConnection reports a reachable host.
        if (Application.internetReachability != NetworkReachability.NotReachable && thereIsConnection)
        {
            ServerTimeChecker serverTimeChecker = GetComponent<ServerTimeChecker>();
            serverTimeChecker.CheckServerTime();
            while (serverTimeChecker.isCheckingCurrentTime)
            {
                yield return null;
            }
        }

        // Login Check
        if (HUBMap && TutorialManagerLogic.CheckForHUBFinished())
        {
        	if (GameObject.FindGameObjectWithTag("UIRoot") == null)
        	{
        		Debug.Log ("UI root is null");
        	}
        	else if (GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>() == null)
        	{
        		Debug.Log ("UI root manager is null");
        	}
        	else if (GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().levelUpPanel == null)
        	{
        		Debug.Log ("level up panel is null");
        	}

            while (globalDataLoaded == false)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Only one ping is sent, with a 2-second limit measured in frame time. checkingConnection
    /// stays true until it finishes, and callers poll that flag. Parallel runs share the flag, so
    /// whichever finishes first clears it.
    /// </summary>
    public IEnumerator TestConnection()
    {
        checkingConnection = true;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            thereIsConnection = false;
            checkingConnection = false;
            yield break;
        }

        float timeTaken = 0f;
        float maxTime = 2f;

        while (true)
        {
            Ping testPing = new Ping("74.125.224.72");
            timeTaken = 0f;

            while (testPing.isDone == false)
            {
                timeTaken += Time.deltaTime;

                if (timeTaken > maxTime)
                {
                    thereIsConnection = false;
                    checkingConnection = false;
                    break;
                }

                yield return null;
            }
            if (timeTaken <= maxTime)
            {
                thereIsConnection = true;
                checkingConnection = false;
            }

            yield break;

        }
    }

    #region Save/Load

    public void SaveHero()
    {
        SaveHero(HeroInstance.heroSaveFileName);
    }
    
    /// <summary>
    /// The hero file is written before the gamePlaySave flag. The flag is cleared in the hub and
    /// once a non-survival run goes past finalLevel, so no resumable run is offered then.
    /// </summary>
    public void SaveHero(string path)
    {
        string serializedString = "{";
        serializedString += "hero : " + heroInstance.SerializeToString();
        serializedString += "}";
        Debug.Log(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + path);
        StreamWriter saveFile = new StreamWriter(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + path);
        saveFile.Write(StringCipher.Encrypt(serializedString, "elephant"));
        saveFile.Flush();
        saveFile.Close();

        bootSaveData = new BootSaveData();
        bootSaveData.Load();

        if (HUBMap || (missionInfo.missionType != MissionType.Survival && heroInstance.levelDepth > missionInfo.finalLevel))
            bootSaveData.gamePlaySave = 0;
        else
            bootSaveData.gamePlaySave = 1;

        bootSaveData.Save();
        
    }

    public void SaveClassData()
    {
        string serializedString = "{";
        serializedString += "strength : " + heroInstance._strength + ", ";
        serializedString += "wits : " + heroInstance._wits + ", ";
        serializedString += "maxHealth : " + heroInstance.maxHealth + ", ";
        serializedString += "abilityLevel : " + heroInstance.abilityLevel + ", ";
        serializedString += "maxAbilityUses : " + heroInstance.maxAbilityUses + ", ";
        serializedString += "level : " + heroInstance.level + "";
        serializedString += "}";

        string fileName = heroInstance.classData.name + ".sav";
        StreamWriter saveFile = new StreamWriter(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + fileName);
        saveFile.Write(StringCipher.Encrypt(serializedString, "elephant"));
        saveFile.Flush();
        saveFile.Close();
    }

    public void LoadClassData()
    {
        string heroClass = heroInstance.classData.name + ".sav";
        string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + heroClass;

        Debug.Log("LOADING: " + path);

        if (File.Exists(path))
        {
            Debug.Log("OPENING FILE");
            string serializedString = LoadFromFile(heroClass);

            Dictionary<string, string> elements = JSONHelper.ConvertStringToDict(serializedString);

            if (elements.ContainsKey("strength"))
                heroInstance._strength = Convert.ToInt32(elements["strength"]);

            if (elements.ContainsKey("wits"))
                heroInstance._wits = Convert.ToInt32(elements["wits"]);
            
            if (elements.ContainsKey("fate"))
                heroInstance._fate = Convert.ToInt32(elements["fate"]);

            if (elements.ContainsKey("maxHealth"))
                heroInstance.maxHealth = Convert.ToInt32(elements["maxHealth"]);

            if (elements.ContainsKey("level"))
                heroInstance.level = Convert.ToInt32(elements["level"]);

            if (elements.ContainsKey("abilityLevel"))
            {
                heroInstance.abilityLevel = Convert.ToInt32(elements["abilityLevel"]);
            }
            else
            {
                heroInstance.abilityLevel = 0;
            }

            if (elements.ContainsKey("maxAbilityUses"))
                heroInstance.maxAbilityUses = Convert.ToInt32(elements["maxAbilityUses"]);
            else
            {
                heroInstance.maxAbilityUses = 1;
                heroInstance.abilityUses = 1;
            }
        }
        else
        {
            heroInstance._strength = 10;
            heroInstance._wits = 10;
            heroInstance._fate = 5;
            heroInstance.maxHealth = 100;
            heroInstance.Health = 100;
            heroInstance.level = 1;
            heroInstance.abilityLevel = 0;
            heroInstance.maxAbilityUses = 1;
        }
    }

    public void SaveGlobalData()
    {
        Debug.Log("Saving global data");
        string serializedString = "{";

        if (heroInstance != null)
        {
            serializedString += "heroName : " + heroInstance.heroName.ToString() + ", ";
            serializedString += "researchLevel : " + heroInstance.researchLevel.ToString() + ", ";
            serializedString += "researchXP : " + heroInstance.researchXP.ToString() + ", ";
            serializedString += "scrap : " + heroInstance.scrap + ", ";
            serializedString += "startRunScrap : " + heroInstance.startRunScrap + ", ";

            if (heroInstance.companion != null)
                serializedString += "companion : " + heroInstance.companion.SerializeToString() + ", ";

            serializedString += "crystalStandardMultiplier : " + heroInstance.crystalStandardMultiplier + ", ";

            HeroAnimationManager tempAnimManager = heroInstance.GetComponent<HeroAnimationManager>();
            if (tempAnimManager != null)
                serializedString += heroInstance.GetComponent<HeroAnimationManager>().SerializeToString() + ", ";

            if (heroInstance.classData != null)
                serializedString += "class : " + heroInstance.classData.name + ", ";
        }
        else
        {
            Debug.LogError("It's trying to save hero data when there is no hero instance!");
        }

        // The trailing comma is trimmed so the list is well formed. An empty list becomes
        // "purchasedItems : []".
        serializedString += "purchasedItems : [";

        foreach (string item in IAPShopHandler.purchasedPermanentItems)
        {
            serializedString += item + ", ";
        }

        // This also trims the comma before the list when nothing was added.
        serializedString = serializedString.TrimEnd(',', ' ');

        serializedString += "]";
        
        serializedString += "}";
        StreamWriter saveFile = new StreamWriter(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + globalDataFileName);
        saveFile.Write(StringCipher.Encrypt(serializedString, "elephant"));
        saveFile.Flush();
        saveFile.Close();

        // The class stats and the data log are saved with global data, so the three files stay in
        // step.
        SaveClassData();
        SaveDataLog(DataLogManager.SaveFileName);
    }
	
	public void LoadGlobalData()
	{
        // Loading the items
        DataLogManager.SetupDataLog();
        // The list is cleared before loading, so purchases are never added twice.
        IAPShopHandler.purchasedPermanentItems.Clear();

		string serializedString = LoadFromFile(globalDataFileName);
		
		string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + globalDataFileName;
		
		HeroAnimationManager tempAnimationManager = heroInstance.GetComponent<HeroAnimationManager>();
		
		// If there is no global save, a new player gets default name and research values, and
		// class data is not loaded.
		if (File.Exists(path))
		{
            Dictionary<string, string> elements = JSONHelper.ConvertStringToDict(serializedString);

            if (elements.ContainsKey("heroName"))
                heroInstance.heroName = elements["heroName"];

            if (elements.ContainsKey("researchLevel"))
                heroInstance.researchLevel = heroInstance.startingResearchLevel = Convert.ToInt32(elements["researchLevel"]);
            
            if (elements.ContainsKey("researchXP"))
                heroInstance.researchXP = heroInstance.startingResearchXP = Convert.ToInt32(elements["researchXP"]);

            if (elements.ContainsKey("scrap"))
                heroInstance.scrap = Convert.ToInt32(elements["scrap"]);

            if (elements.ContainsKey("startRunScrap"))
                heroInstance.startRunScrap = Convert.ToInt32(elements["startRunScrap"]);

            if (elements.ContainsKey("companion"))
            {
                heroInstance.companion = CompanionInstance.DeserializeFromString(elements["companion"]);
            }

            if (elements.ContainsKey("crystalStandardMultiplier"))
                heroInstance.crystalStandardMultiplier = (float) Convert.ToDecimal(elements["crystalStandardMultiplier"]);

            if (elements.ContainsKey("purchasedItems"))
            {
                List<string> legacyItems = JSONHelper.ConvertStringToList(elements["purchasedItems"]);

                foreach (string stItem in legacyItems)
                {
                    IAPShopHandler.purchasedPermanentItems.Add(stItem); // fill up with mission unlocks
                }
            }

			HeroAnimationManager.DeserializeFromString(serializedString);
			Debug.Log (GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroAnimationManager>().standardPrefabName);
            if (elements.ContainsKey("class"))
            {
                // Class data must be set before LoadClassData, which names its file after the
                // class.
                heroInstance.classData = Resources.Load("Hero/Classes/" + elements["class"]) as ClassData;
                Debug.Log("Loading class: " + elements["class"]);
            }
            else{
                Debug.Log("No class found");
            }
			
			LoadClassData();
		}
		else
		{
			heroInstance.heroName = "Clone 001";
			heroInstance.researchLevel = heroInstance.startingResearchLevel = 1;
			heroInstance.researchXP = heroInstance.startingResearchXP = 0;
		}
	}
	
	/// <summary>
	/// Saves the current meta game data
	/// </summary>
	/// <param name="path">Path.</param>
	public void SaveMetaInventory(string path)
	{
		string serializedString = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>().SerializeToString();
		StreamWriter saveFile = new StreamWriter(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + path);
		saveFile.Write(StringCipher.Encrypt(serializedString, "elephant"));
		saveFile.Flush();
		saveFile.Close();
	}
	
	/// <summary>
	/// Loads the serialized meta inventory stored at the given path
	/// </summary>
	/// <returns>The serialized meta inventory</returns>
	/// <param name="path">Path.</param>
	public string LoadMetaInventory(string path)
	{
		string serializedString = LoadFromFile(path);
		return serializedString;
	}
	
	/// <summary>
	/// Saves the data log.
	/// </summary>
	/// <param name="path">Path.</param>
	public void SaveDataLog(string path)
	{
        string serializedString = DataLogManager.SerializeToString();
		StreamWriter saveFile = new StreamWriter(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + path);
		saveFile.Write(StringCipher.Encrypt(serializedString, "elephant"));
		saveFile.Flush();
		saveFile.Close();
	}
	
	/// <summary>
	/// Loads the data log.
	/// </summary>
	/// <returns>The data log.</returns>
	/// <param name="path">Path.</param>
	public string LoadDataLog(string path)
	{
		string serializedString = LoadFromFile(path);
		return serializedString;
	}

    public void RemoveGlyph()
    {
        List<ItemInstance> items = heroInstance.inventory.FindAll(tempItem => tempItem.itemData.refID == "item_glyph_chunk");
        foreach (ItemInstance item in items)
        {
            heroInstance.RemoveFromInventory(item);
        }
    }
	
	// Called from LootHandler.cs
	public void FinishLevel()
	{
        if (HUBMap)
        {
            // Fade out music
            AudioManager.TriggerEvent("Stop_AmbientHub", AudioManager.instance.gameObject);
            AudioManager.TriggerEvent("Stop_ZekIdle", AudioManager.instance.gameObject);
            // Loading back to loading screen
            Application.LoadLevel("loadscreen");
        }
        else if (!HUBMap)
        {
            AudioManager.StopAmbientSound();
            AudioManager.StopExploreMusic();
            AudioManager.StopCombatMusic();
            // levelDepth has already been raised past the finished level, so depth minus 1 equal
            // to FinalLevel means the final level was cleared.
            if (heroInstance.levelDepth - 1 == FinalLevel)
            {
                UIRootManager uiRoot = GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>();
                BootSaveData savedData = new BootSaveData();
                savedData.Load();
                savedData.gamePlaySave = 0;
                savedData.Save();

                //Added this condition due to a difference behaviour in Mission Mode
                if (MissionSelectorManager.currentMissionInfo.missionType == MissionType.DailyChallenge)
                {
                    uiRoot.dailyChallengeCompletePanel.SetActive(true);
                }
                else
                {
                    uiRoot.MissionCompleteAnimation();
                    heroInstance.levelDepth = 0; // This is to avoid muted music on kill complete for survival
                }

                if (missionInfo != null && missionInfo.achvCode != string.Empty)
                {
                    Debug.Log("Reporting achievement: " + missionInfo.achvCode);
                    socialPlatformManager.ReportAchievement(100f, missionInfo.achvCode);
                }

                SaveGlobalData();
            }
            else
            {
                levelEndUIObject = (GameObject)Instantiate(Resources.Load("UI/LevelEndUI"), Vector3.zero, Quaternion.identity);
                uiObject.SetActive(false);
            }
        }
	}

	//Called from LootChest.cs (To activate the CloneUI at the HUB)
	public void ActivateCloneUI()
	{
		if (cloneUIObject)
		{
			turnHandler.lockTurn = true;
			
			cloneUIObject.SetActive(true);

            BlockHoverUI = true;

            //Instead of disabling the entire UI, lets just disable the colliders
            uiObject.SendMessage("ToggleButtonColliders", false);
		}
	}
	
	//Called from ClonePanelHandler.cs (To deactivate the CloneUI at the HUB (closing case))
	public void DeactivateCloneUI()
	{
		if (cloneUIObject)
		{
			turnHandler.lockTurn = false;
			
			cloneUIObject.SetActive(false);
			
			uiObject.SendMessage("EnableEssentialUI", SendMessageOptions.DontRequireReceiver);

            BlockHoverUI = false;

            //Instead of enabling the entire UI, lets just enable the colliders
            uiObject.SendMessage("ToggleButtonColliders", true);
		}
	}

	//Called from LootChest.cs (To activate the PetCloneUI at the HUB)
	public void ActivatePetCloneUI()
	{
		if (petCloneUIObject)
		{
			turnHandler.lockTurn = true;
			
			petCloneUIObject.SetActive(true);

            BlockHoverUI = true;

            //Instead of disabling the entire UI, lets just disable the colliders
            uiObject.SendMessage("ToggleButtonColliders", false);
		}
	}
	
	//Called from PetClonePanelHandler.cs (To deactivate the PetCloneUI at the HUB (closing case))
	public void DeactivatePetCloneUI()
	{
		if (petCloneUIObject)
		{
			turnHandler.lockTurn = false;
			
			petCloneUIObject.SetActive(false);
			
			uiObject.SendMessage("EnableEssentialUI", SendMessageOptions.DontRequireReceiver);

            BlockHoverUI = false;

            //Instead of enabling the entire UI, lets just enable the colliders
            uiObject.SendMessage("ToggleButtonColliders", true);
		}
	}
	
	/// <summary>
	/// Saves the map, the fog and the enemy handler using JSON serialization
	/// </summary>
	/// <param name="path">File path where the data will be serialized to</param>
	public void SaveToFile(string path)
	{
		string serializedString = "{";
		serializedString += "map : " + mapInstance.SerializeToString() + ", ";
		serializedString += "fog : " + fogSystem.SerializeToString() + ", ";
		serializedString += "enemyHandler : " + enemyHandler.SerializeToString();
        serializedString += "}";
		StreamWriter saveFile = new StreamWriter(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + path);
		saveFile.Write(StringCipher.Encrypt(serializedString, "elephant"));
		saveFile.Flush();
		saveFile.Close();
	}
	
	/// <summary>
	/// Loads a serialized string at a given path (decryptint it first)
	/// </summary>
	/// <param name="path">File path where the data to be loaded is stored</param>
	/// <returns>The loaded serialized string</returns>
	public static string LoadFromFile(string path, bool encrypted)
	{
        path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + path;
		if (File.Exists(path))
		{
			StreamReader saveFile = new StreamReader(path);
			string serializedString = saveFile.ReadToEnd();
			saveFile.Close();
			if (encrypted)
				return StringCipher.Decrypt(serializedString, "elephant");
			else
				return serializedString;
		}
		return null;
	}

    public string LoadFromFile(string path)
    {
		return LoadFromFile(path, true);
    }

    /// <summary>
    /// This checks the path exactly as given, without the save-folder prefix the loaders add.
    /// </summary>
    public bool CheckIfFileExists(string path)
    {
        FileInfo fileExists = new FileInfo(path);
        if (fileExists == null || !(fileExists.Exists))
        {
            return false;
        }
        return true;
    }
	
	/// <summary>
	/// This throws if no TextAsset exists at the path.
	/// </summary>
	public string LoadFromFileInResources(string path)
	{
		TextAsset textAsset = Resources.Load(path) as TextAsset;
		return textAsset.ToString();
	}

	#endregion
}

using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Shattered Planet/Resource Cache")]
//This is simply a spot to load and store resource references
//should this class be made static? currently a disaster will ensue if multiple of these are in a scene
public class ResourceCache : MonoBehaviour 
{
	public static ResourceCache instance;
	
	//references to prefabs
	private GameObject mapPrefab;//overall map prefab, stores things like tile size and room count, among others
	private GameObject tilePrefab;//just the plain tile
	
	private Dictionary<string, TerrainData> terrainData;//dictionary of all information for each terrain
	private Dictionary<string, GameObject> placeablePrefabs;//dictionary of all prefabs that can be spawned in as a placeable object
	
	private GameObject fogPrefab;//overall fog prefab
	private GameObject fogTilePrefab;//just the fog tile gameobject prefab
	
	private GameObject heroPrefab;//plain hero object
	
	private GameObject turnHandlerPrefab;//object used to handle turns
	private GameObject eventHandlerPrefab;//object used to store events (and handle them)
	
	private GameObject enemyHandlerPrefab;//object used to store all enemies
	private GameObject fxHandlerPrefab;//object used to store reusable fx
	
	private GameObject pathRendererPrefab;//object used to draw UI lines on path for hero
	
	private GameObject socialPlatformManagerPrefab;//object used to handle the social platform manager
	
	private GameObject cheatManagerPrefab;//object used to handle cheats that can be activated during runtime
	
	private GameObject screenshotManagerPrefab;//object used to save screenshots
	
	private GameObject dataLogManagerPrefab;//object used to log data

	private GameObject cloneUIPrefab; //object used for menu clone renders
	private GameObject petCloneUIPrefab; //object used for menu pet clone renders

	private GameObject missionSelectPrefab; //object used for the mission select menu
	
	//placeable data
	private Dictionary<string, GameObject> enemyPrefabs;
	
	private Dictionary<string, ItemData> itemData;
	private Dictionary<string, BuffData> buffData;
	private Dictionary<string, Status> statusData;

	private GameObject tutorialManagerPrefab;

	//miscellaneous prefabs
	private GameObject uiPrefab;//miscellaneous UI objects
	
	/// <summary>
	/// Runs before any Start, so other objects can read prefabs from their own Start.
	/// </summary>
	public void Awake()
	{
		// Applied before the duplicate check, so an extra copy is also marked persistent before it
		// is destroyed.
		DontDestroyOnLoad (gameObject);//this ensures that the ResourceCache will still exist after level load
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			// A duplicate is destroyed, but this method keeps running: it still builds its own
			// dictionaries and loads every asset, though only the first copy is ever reachable
			// through instance.
			DestroyImmediate(gameObject);
		}
		
		terrainData = new Dictionary<string, TerrainData>();
		placeablePrefabs = new Dictionary<string, GameObject>();
		enemyPrefabs = new Dictionary<string, GameObject>();
		itemData = new Dictionary<string, ItemData>();
		buffData = new Dictionary<string, BuffData>();
		statusData = new Dictionary<string, Status>();
		LoadAll();
	}
	
	/// <summary>
	/// Resources paths are relative to a Resources folder; a missing prefab gives null here rather
	/// than an error.
	/// </summary>
	public void LoadAll()
	{
		mapPrefab = LoadPrefab( "Map/Map" );
		tilePrefab = LoadPrefab( "Map/Tile/Tile" );
		
		LoadTileData( "Map/TerrainData" );
		
		LoadPlaceablePrefabs( "PlaceableObjects/PlaceableObject Prefabs" );
		
		fogPrefab = LoadPrefab( "Map/Fog" );
		fogTilePrefab = LoadPrefab( "Map/Tile/Fog" );
		
		heroPrefab = LoadPrefab( "Hero/Hero" );
		
		turnHandlerPrefab = LoadPrefab ( "Hero/Turn Handler" );
		eventHandlerPrefab = LoadPrefab ( "Events/Event Handler" );
		
		enemyHandlerPrefab = LoadPrefab ( "Enemies/Enemy Handler" );
		fxHandlerPrefab = LoadPrefab ( "Animations/FX/InGameFXHandler" );

		pathRendererPrefab = LoadPrefab ( "UI/PathRenderer" );
		
		socialPlatformManagerPrefab = LoadPrefab ("SocialPlatform/SocialPlatformManager");
		screenshotManagerPrefab = LoadPrefab ("SocialPlatform/ScreenshotManager");
		cheatManagerPrefab = LoadPrefab ("Debug/CheatManager");
		
		dataLogManagerPrefab = LoadPrefab ("DataLog/DataLogManager");

		tutorialManagerPrefab = LoadPrefab ("UI/TutorialManager");

		LoadEnemyPrefabs( "Enemies" );
		
		LoadItemData( "Items" );
		
		LoadBuffData ( "Buffs" );
		
		LoadStatusData ( "Hero/Statuses" );
		
		uiPrefab = LoadPrefab( "UI/UI Root (2D)" );

		cloneUIPrefab = LoadPrefab( "UI/CloneVatUI" );
		petCloneUIPrefab = LoadPrefab( "UI/PetCloneVatUI" );

		missionSelectPrefab = LoadPrefab ("UI/MissionSelectorPrefab");
	}
	
	public static ResourceCache GetInstance()
	{
		return instance;
	}
	
	public static GameObject GetMapPrefab()
	{
		return instance.mapPrefab;
	}
	
	public static GameObject GetTilePrefab()
	{
		return instance.tilePrefab;
	}

	/// <summary>
	/// Unknown ids return null instead of throwing; every static getter here needs an Awake to have
	/// run first, or instance is null.
	/// </summary>
	public static TerrainData GetTileData(string refID)
	{
		if ( instance.terrainData.ContainsKey( refID ) )
		{
			return instance.terrainData[ refID ];
		}
		return null;
	}
	
	public static GameObject GetPlaceablePrefab(string refID)
	{
		if ( instance.placeablePrefabs.ContainsKey( refID ) )
		{
			return instance.placeablePrefabs[ refID ];
		}
		return null;
	}
	
	public static GameObject GetFogPrefab()
	{
		return instance.fogPrefab;
	}
	
	public static GameObject GetFogTilePrefab()
	{
		return instance.fogTilePrefab;
	}
	
	public static GameObject GetHeroPrefab()
	{
		return instance.heroPrefab;
	}
	
	public static GameObject GetTurnHandlerPrefab()
	{
		return instance.turnHandlerPrefab;
	}

	public static GameObject GetEventHandlerPrefab()
	{
		return instance.eventHandlerPrefab;
	}
	
	public static GameObject GetEnemyHandlerPrefab()
	{
		return instance.enemyHandlerPrefab;
	}
	
	public static GameObject GetFXHandlerPrefab()
	{
		return instance.fxHandlerPrefab;
	}
	
	public static GameObject GetPathRendererPrefab()
	{
		return instance.pathRendererPrefab;
	}
	
	public static GameObject GetSocialPlatformManagerPrefab()
	{
		return instance.socialPlatformManagerPrefab;
	}
	
	public static GameObject GetScreenshotManagerPrefab()
	{
		return instance.screenshotManagerPrefab;
	}
	
	public static GameObject GetCheatManagerPrefab()
	{
		return instance.cheatManagerPrefab;
	}
	
	public static GameObject GetDataLogManagerPrefab()
	{
		return instance.dataLogManagerPrefab;
	}

	public static GameObject GetTutorialManagerPrefab()
	{
		return instance.tutorialManagerPrefab;
	}

	public static GameObject GetEnemyPrefab(string refID)
	{
		if ( instance.enemyPrefabs.ContainsKey( refID ) )
		{
			return instance.enemyPrefabs[ refID ];
		}
		return null;
	}
	
	public static ItemData GetItemData(string refID)
	{
		if ( instance.itemData.ContainsKey( refID ) )
		{
			return instance.itemData[ refID ];
		}
		return null;
	}
	
	public static BuffData GetBuffData(string refID)
	{
		if ( instance.buffData.ContainsKey( refID ) )
		{
			return instance.buffData[ refID ];
		}
		return null;
	}
	
	public static Status GetStatusData(string refID)
	{
		if ( instance.statusData.ContainsKey( refID ) )
		{
			return instance.statusData[ refID ];
		}
		return null;
	}

	public static GameObject GetUIPrefab()
	{
		return instance.uiPrefab;
	}

	public static GameObject GetCloneUIPrefab()
	{
		return instance.cloneUIPrefab;
	}

	public static GameObject GetPetCloneUIPrefab()
	{
		return instance.petCloneUIPrefab;
	}

	public static GameObject GetMissionSelectPrefab()
	{
		return instance.missionSelectPrefab;
	}
	
	//convenience loading methods
	
	private GameObject LoadPrefab( string path )
	{
		// The "as" cast yields null both when nothing is at the path and when the asset there is
		// not a GameObject.
		return Resources.Load(path) as GameObject;
	}
	
	private void LoadTileData( string path )
	{
		Object[] assets = Resources.LoadAll( path, typeof( TerrainData ) );
		
		foreach ( Object asset in assets )
		{
			// A repeated terrain refID makes Add throw, stopping LoadAll so every asset after this
			// one stays unloaded.
			terrainData.Add( ((TerrainData)asset).refID, (TerrainData) asset );
		}
	}
	
	private void LoadPlaceablePrefabs( string path )
	{
		Object[] assets = Resources.LoadAll ( path, typeof(GameObject) );
		
		// This local hides the static instance field within the method.
		PlaceableObjectInstance instance;
		
		foreach ( Object asset in assets )
		{
			instance = ((GameObject)asset).GetComponent<PlaceableObjectInstance>();
			if ( instance != null )
			{
				// Duplicates are logged and skipped, so the first asset in load order wins.
				if ( placeablePrefabs.ContainsKey( instance.refID ) )
				{
					Debug.LogError( "Placeables RefID duplicate found: " + instance.refID + " on Object: " + instance.name );
				}
				else
				{
					placeablePrefabs.Add( instance.refID, (GameObject) asset );
				}
			}
		}
	}
	
	private void LoadEnemyPrefabs( string path )
	{
		Object[] assets = Resources.LoadAll ( path, typeof(GameObject) );
		
		EnemyInstance instance;
		
		foreach ( Object asset in assets )
		{
			// Assets under the folder without an EnemyInstance component, such as the Enemy
			// Handler prefab, are skipped.
			instance = ((GameObject)asset).GetComponent<EnemyInstance>();
			if ( instance != null )
			{
				if ( enemyPrefabs.ContainsKey( instance.refID ) )
				{
					Debug.LogError( "Enemy RefID duplicate found: " + instance.refID );
				}
				else
				{
					enemyPrefabs.Add( instance.refID, (GameObject) asset );
				}
			}
		}
	}
	
	private void LoadItemData( string path )
	{
		Object[] assets = Resources.LoadAll ( path, typeof(ItemData) );
		
		foreach ( Object asset in assets )
		{
			if ( itemData.ContainsKey ( ((ItemData)asset).refID ) )
			{
				Debug.LogError ( "Item RefID duplicate found: " + ((ItemData)asset).refID );
			}
			else
			{
				itemData.Add ( ((ItemData)asset).refID, (ItemData)asset );
			}
		}
	}

	/// <summary>
	/// Not called from Awake; callers decide when items are initialised, and it runs once per call
	/// on every item.
	/// </summary>
	public static void InitItemData()
	{
		
		foreach ( ItemData data in instance.itemData.Values )
		{
			data.Init();
		}

	}
	
	private void LoadBuffData( string path )
	{
		Object[] assets = Resources.LoadAll ( path, typeof(BuffData) );
		
		foreach ( Object asset in assets )
		{
			// Unlike items, a repeated buff refID throws here and aborts the rest of LoadAll.
			buffData.Add ( ((BuffData)asset).refID, (BuffData)asset );
		}
	}
	
	private void LoadStatusData( string path )
	{
		Object[] assets = Resources.LoadAll ( path, typeof(Status) );
		
		foreach ( Object asset in assets )
		{
			// Statuses are keyed by statusName, not refID; a repeated name throws.
			statusData.Add ( ((Status)asset).statusName, (Status)asset );
		}
	}
}

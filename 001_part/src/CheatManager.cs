/*
 * Draws a debug menu through OnGUI for non-release builds while debug is set, and turns each
 * button into a direct change of hero, map, turn, save or PlayerPrefs state. The scene references
 * are set from outside, except sceneLoader, which Start finds by tag. Pressing the DEBUG button
 * disables this component, which stops both OnGUI and Update. CheatMenuActivator re-enables it
 * after a held press. Update also offers a P key shortcut to finish the level.
 */
using UnityEngine;

using System;
using System.IO;

public class CheatManager : MonoBehaviour {
		
	/// <summary>
	/// This is read once in Start, so a change to BuildInfo.isReleaseBuild after startup is not
	/// seen.
	/// </summary>
	private bool isRelease;
	public bool debug = false; //default set to false
	
	public HeroInstance hero;
	public MapInstance map;
	public InputHandler inputHandler;
	public TurnHandler turnHandler;
	public GameObject menuCollider;
	
	public SceneLoader sceneLoader;
	
	/// <summary>
	/// Static, so it is shared by every instance. Within this class it is only ever set to false.
	/// </summary>
	public static bool MenuOpen = false;
		
	private void Start() {
		isRelease = BuildInfo.isReleaseBuild;
		sceneLoader = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>();
	}
	
	private void Update()
	{
		// Only debug is checked here, not isRelease, so the P shortcut works in release builds
		// whenever debug is set.
		if(debug)
		{
			if(Input.GetKeyDown(KeyCode.P))
			{
				hero.FinishLevel("loadscreen");
			}
		}
	}
	
	private void OnGUI() {
		if(!isRelease) {
			if(debug)
			{
				GUILayout.BeginVertical();
				
				GUILayout.BeginHorizontal();
				
				if(GUILayout.Button("DEBUG", GUILayout.MinWidth(100), GUILayout.MinHeight(30)))
				{
					MenuOpen = false;
					// Disabling the component, rather than clearing debug, hides the menu until
					// something sets enabled again.
					this.enabled = false;
				}
				
				GUILayout.Label("Seed number : " + SceneLoader.Seed);
				
				GUILayout.EndHorizontal();
				
				if(GUILayout.Button("RESET CHARACTER", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {			
					
					// Deletes every file directly inside a fixed subfolder of the Personal special
					// folder. It then wipes all PlayerPrefs and reloads the hub load screen.
					string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet";
					string[] tmpFiles = Directory.GetFiles(path);
					foreach (string tmpFile in tmpFiles)
					{
						File.Delete(tmpFile);
					}
					
					PlayerPrefs.SetInt("ConsumableDefaultsApplied", 0);
					
					Debug.Log("Loading new level");
					//clear playerprefs before loading new level
					PlayerPrefs.DeleteAll();
					
					PlayerPrefs.Save();
					
					Application.LoadLevel("hubloadscreen");
				}
				
				if(GUILayout.Button("LOAD NEXT LEVEL", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					hero.FinishLevel("loadscreen");
				}
				
				if(GUILayout.Button("HEAL", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					hero.health = hero.maxHealth;
				}
				
				GUILayout.BeginHorizontal();
				
				if(GUILayout.Button("ALL STATS MEDIUM", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					// Each stat is only raised, never lowered. For example, tempStrength 55 stays
					// 55 under MEDIUM and becomes 80 under HIGH.
					if(hero.tempStrength < 40) {
						hero.tempStrength = 40;
					}
					
					if(hero.tempWits < 40) {
						hero.tempWits = 40;
					}
										
					// Health is set to the new maximum only when the maximum is raised. The check
					// reads the maxHealth field, while the write goes through the MaxHealth
					// property.
					if(hero.maxHealth < 100) {
						hero.MaxHealth = 100;
						hero.health = 100;
					}
					
					if(hero.tempFate < 10) {
						hero.tempFate = 10;
					}
				}
				
				if(GUILayout.Button("ALL STATS HIGH", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					if(hero.tempStrength < 80) {
						hero.tempStrength = 80;
					}
					
					if(hero.tempWits < 80) {
						hero.tempWits = 80;
					}
										
					if(hero.maxHealth < 200) {
						hero.MaxHealth = 200;
						hero.health = 200;
					}
					
					if(hero.tempFate < 20) {
						hero.tempFate = 20;
					}
				}
				
				if(GUILayout.Button("INVINCIBILITY " + (hero.isInvincible == true ? "ON" : "OFF"), GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					hero.isInvincible = !hero.isInvincible;
				}
				
				GUILayout.EndHorizontal();
				
				GUILayout.BeginHorizontal();
				
				if(GUILayout.Button("KILL ALL ENEMIES", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					KillAllEnemies();
				}
				
				if(GUILayout.Button("KILL Player", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					hero.Die(DeathType.Normal);
				}
				
				if(GUILayout.Button("KILL Pet", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					if(hero.companion != null && hero.companion.instance != null)
					{
						hero.companion.instance.GetComponent<EnemyInstance>().Die(DeathType.Normal);
					}
				}
				
				GUILayout.EndHorizontal();
				
				if(GUILayout.Button("Complete Datalog", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					foreach(DataLogEntry armor in DataLogManager.armorList) {
						armor.status = DataLogEntry.DataEntryStatus.newlyDiscovered;
					}
					
					foreach(DataLogEntry weapon in DataLogManager.weaponsList) {
						weapon.status = DataLogEntry.DataEntryStatus.newlyDiscovered;
					}
					
					foreach(DataLogEntry consumable in DataLogManager.consumablesList) {
						consumable.status = DataLogEntry.DataEntryStatus.newlyDiscovered;
					}
					
					foreach(DataLogEntry enemy in DataLogManager.enemyList) {
						enemy.status = DataLogEntry.DataEntryStatus.newlyDiscovered;
					}
					
					foreach(DataLogEntry eventLog in DataLogManager.eventsList) {
						eventLog.status = DataLogEntry.DataEntryStatus.newlyDiscovered;
					}
					
					foreach(DataLogEntry themes in DataLogManager.themesList) {
						themes.status = DataLogEntry.DataEntryStatus.newlyDiscovered;
					}
					
					//guns
					foreach(DataLogEntry guns in DataLogManager.gunsList) {
						guns.status = DataLogEntry.DataEntryStatus.newlyDiscovered;
					}
					
					//companions
					foreach(DataLogEntry companions in DataLogManager.companionsList) {
						companions.status = DataLogEntry.DataEntryStatus.newlyDiscovered;
					}
				}
				
				GUILayout.BeginHorizontal();
				
				if(GUILayout.Button("100000 SCRAP", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					hero.Scrap += 100000;
				}
				
				if(GUILayout.Button("10000 Crystal", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					hero.Crystal += 10000;
				}
				
				GUILayout.EndHorizontal();
				
				if(GUILayout.Button("100 Gekko", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					hero.GekkoCredits += 100;
				}
				
				if(GUILayout.Button("Get All items", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					MetaGameData metaData = GameObject.FindGameObjectWithTag("MetaGameData").GetComponent<MetaGameData>();
					// Loads every ItemData asset under the Resources path "Items" and skips any
					// that is not ShippableItem. Each remaining item is added with full charges
					// and amount 1, and the inventory is saved once after the loop.
					UnityEngine.Object[] items = Resources.LoadAll("Items", typeof(ItemData));
					foreach(UnityEngine.Object obj in items){
						ItemInstance tempInstance = new ItemInstance();
						ItemData tempData = obj as ItemData;
						if(!tempData.ShippableItem) {
							continue;
						}
						tempInstance.itemData = tempData;
						tempInstance.currentCharges = tempInstance.itemData.maxCharges;
						tempInstance.amount = 1;
						metaData.metaInventory.Add(tempInstance);
					}
					metaData.SaveMetaInventory();
				}
				
				GUILayout.BeginHorizontal();
				
				GUILayout.Label("Delay ", GUILayout.MinWidth(60), GUILayout.MinHeight(30));
				
				if(GUILayout.Button("+", GUILayout.MinWidth(30), GUILayout.MinHeight(30))) {
					// Steps the input delay by 0.1 in either direction, with no clamp on the
					// result.
					inputHandler.delayAmount += 0.1f;
				}
				
				GUILayout.Label(inputHandler.delayAmount.ToString());
				
				if(GUILayout.Button("-", GUILayout.MinWidth(30), GUILayout.MinHeight(30))) {
					inputHandler.delayAmount -= 0.1f;
				}
				
				GUILayout.EndHorizontal();
				
				if(GUILayout.Button("BLIGHT " + (Blight.Active ? "ON" : "OFF"), GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					Blight.Active = !Blight.Active;
				}
				
				// This runs on every OnGUI pass, so the boot save data is loaded and saved on each
				// pass, whether or not the toggle was pressed.
				BootSaveData fileData = new BootSaveData();
				fileData.Load();
				
				if(GUILayout.Button("FinishedTutorial " + (fileData.finishedTutorial == 1 ? "ON" : "OFF"), GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					if(fileData.finishedTutorial == 1) {
						fileData.finishedTutorial = 0;
					} else {
						fileData.finishedTutorial = 1;
					}
				}
				fileData.Save();
				fileData = null;
				
				if(GUILayout.Button("Pass Turn", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					// Clears both turnHandler flags so the turn flow is no longer held. Unused
					// assets are unloaded at the same time.
					turnHandler.lockTurn = false;
					turnHandler.turnStillProcessing = false;
					Resources.UnloadUnusedAssets();
				}
				
				if(GUILayout.Button("Log in to Social platform", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
				}
				
				GUILayout.BeginHorizontal();
				
				if(GUILayout.Button("Show leaderboard", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
				}
				
				if(GUILayout.Button("Report to leaderboard", GUILayout.MinWidth(100), GUILayout.MinHeight(30))) {
					hero.ReportScore();
				}
				
				GUILayout.EndHorizontal();
				
				if(GUILayout.Button("Reset Daily Challenge")) {
					
					PlayerPrefs.SetInt("DailyChallengeCompleted", 0);
					// Resets the completion flag, has MissionSelectorManager refresh the daily
					// challenge, then reloads the hub load screen.
					GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().missionSelectObject.GetComponent<MissionSelectorManager>().UpdateDailyChallenge();
					Application.LoadLevel("hubloadscreen");
				}
				
				GUILayout.EndVertical();
			}
		}
	}
	
	private void KillAllEnemies() {
		Debug.Log(map.enemyHandler.enemies.Count);
		// Null entries in the enemy list are skipped. The count is read again on each pass of the
		// loop.
		for(int i = 0; i < map.enemyHandler.enemies.Count; i++) {
			if(map.enemyHandler.enemies[i] != null) {
				map.enemyHandler.enemies[i].Die(DeathType.Normal);
			}
		}
	}
}

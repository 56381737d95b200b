/*
 * Holds one playable class's fixed bonuses and ability settings, along with that class's saved
 * progress stats (level, max health, strength, wits, fate). LoadData looks for a save file named
 * after the asset in a subfolder of the user's Personal folder. If the file exists, SceneLoader
 * reads it and JSONHelper parses it into key/value pairs, and each stat is overwritten only when
 * its key is present. If there is no file, the stats are reset to starting defaults.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class ClassData : ScriptableObject {

	public enum CharClassType {
		Renegade,
		Assassin,
		Emissary,
		Exile,
		Robot
	};

	public CharClassType charClassType;

	public string className;

	public HeroGender gender;

	public int strBonus;
	public int witsBonus;
	public int fateBonus;
	public int defenseBonus;
	public bool hackerAbility;

	public bool gunsBonus;
	public int gunBonusDamage;

	public bool petHealthBonus;
	public float petHealthBonusAmount;

	public List<BuffData> buffs;

	public List<Effect> abilityEffect;

	public bool ApplyAbilityToPet;

	public string abilityDesc;

	public string description;

	public string abilityIconSpriteName;

	public bool storeItemOnShipAbility;

	public List<float> robotClassDiscounts;


	// VALUES SAVED LOCALLY
	// On start, gets overwritten by player data
	public int level;
	public int maxHealth;
	public int str;
	public int wits;
	public int fate;

	/// <summary>
	/// Hidden from the Inspector, so an asset keeps this initializer value of 1 unless code
	/// elsewhere changes it.
	/// </summary>
	[HideInInspector] public int researchLevelReq = 1;

	public void LoadData() {		
		// Load data from serialized string
		SceneLoader sceneLoader = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>();

		// The save file name comes from the asset's own name, so an asset called "Assassin" reads
		// "Assassin.sav" and every class asset keeps its own file.
		string fileName = this.name + ".sav";

		string path = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + fileName;

		// Only the existence check uses this full path; the read itself passes just the file name
		// to SceneLoader.
		if (File.Exists (path)) {
			string serializedData = sceneLoader.LoadFromFile (fileName);
		
			Dictionary<string, string> loadedDict = JSONHelper.ConvertStringToDict (serializedData);

			// Each key is checked before it is read, so a file that lacks a stat leaves that field
			// at its current value. Convert.ToInt32 throws on text that is not a number.
			if (loadedDict.ContainsKey ("strength")) {
				str = Convert.ToInt32 (loadedDict ["strength"]);
			}

			if (loadedDict.ContainsKey ("wits")) {
				wits = Convert.ToInt32 (loadedDict ["wits"]);
			}

			if (loadedDict.ContainsKey ("fate")) {
				fate = Convert.ToInt32 (loadedDict ["fate"]);
			}

			if (loadedDict.ContainsKey ("maxHealth")) {
				maxHealth = Convert.ToInt32 (loadedDict ["maxHealth"]);
			}

			if (loadedDict.ContainsKey ("level")) {
				level = Convert.ToInt32 (loadedDict ["level"]);
			}
		}
		else {
			// Starting values for a class that has never been saved.
			str = 10;
			wits = 10;
			fate = 5;

			maxHealth = 100;
			level = 1;
		}
	}

	public void SaveData() {
	}
}

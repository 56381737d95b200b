/*
 * Holds a few boot-time flags and strings and persists them as one encrypted text file in a game
 * folder under the user's application-data directory. Save builds a brace-wrapped "key : value"
 * text with SerializeToString, encrypts it with StringCipher and writes it. Load reads the file,
 * decrypts it and passes the text to DeserializeFromString, which parses it with
 * JSONHelper.ConvertStringToDict and copies back only the keys it finds. When the file is missing
 * or decrypts to blank text, Load sets version to 2.0 and five integer fields to 0, leaving
 * finishedTutorialMap and both strings unchanged.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class BootSaveData {
	public float version;
	public int finishedTutorial;
	public int finishedTutorialMap;
	
	public int firstTimeRunning;
	
	public int dailyChallengeSeed;
	public int dailyChallengeCompleted;
	
	public int gamePlaySave;
	public string currentMissionIndex;
	
	public string lastLocalLogin;
	
	/// <summary>
	/// Every field starts at zero or empty, so any field absent from a loaded file keeps these
	/// values.
	/// </summary>
	public BootSaveData() {
		version = 0;
		finishedTutorial = 0;
		finishedTutorialMap = 0;
		
		firstTimeRunning = 0;
		
		dailyChallengeSeed = 0;
		dailyChallengeCompleted = 0;
		
		gamePlaySave = 0;
		currentMissionIndex = string.Empty;	
		
		lastLocalLogin = string.Empty;
	}

	public void Save() {
		// The containing folder must already exist; BootStrapManager.Start creates it before it
		// calls Load or Save. This writer replaces any previous contents of the file.
		StreamWriter writeFile = new StreamWriter(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "/Shattered Planet/BootSave.sav");
		
		// Load decrypts with the same key string, so the two must stay equal for a saved file to
		// read back.
		writeFile.Write(StringCipher.Encrypt(SerializeToString(), "SAVE_CIPHER_PASSWORD"));
		writeFile.Flush();
		writeFile.Close();
	}
	
	public void Load() {
		string serializedString = string.Empty;
		
		// Load existing Object if it exists
		if(File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "/Shattered Planet/BootSave.sav"))
		{
			StreamReader readFile = new StreamReader(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "/Shattered Planet/BootSave.sav");
						
            string serializedBootSave = readFile.ReadToEnd();
			readFile.Close();
			
			serializedString = StringCipher.Decrypt(serializedBootSave, "SAVE_CIPHER_PASSWORD");
			
			// Text that is empty or only whitespace after decryption is treated like a missing
			// file.
			if(serializedString.Trim() == string.Empty) {
				version = 2.0f;
				finishedTutorial = 0;
				firstTimeRunning = 0;
				dailyChallengeSeed = 0;
				dailyChallengeCompleted = 0;
				gamePlaySave = 0;
			} else {
				DeserializeFromString(serializedString);
			}
		}
		else
		{
			version = 2.0f;
			finishedTutorial = 0;
			firstTimeRunning = 0;
			dailyChallengeSeed = 0;
			dailyChallengeCompleted = 0;
			gamePlaySave = 0;
		}
	}
	
	//------
	// String Serialization
	//------
	public string SerializeToString() {
		string serializedString = "{";
		
		serializedString += "version" + " : " + version.ToString();
		serializedString += ", finishedTutorial" + " : " + finishedTutorial.ToString();
		serializedString += ", finishedTutorialMap" + " : " + finishedTutorialMap.ToString();
		serializedString += ", firstTimeRunning" + " : " + firstTimeRunning.ToString();
		serializedString += ", dailyChallengeSeed" + " : " + dailyChallengeSeed.ToString();
		serializedString += ", dailyChallengeCompleted" + " : " + dailyChallengeCompleted.ToString();
		serializedString += ", gamePlaySave" + " : " + gamePlaySave.ToString();
		// Blank strings are written as the marker XXX, which DeserializeFromString turns back into
		// an empty string.
		serializedString += ", currentMissionIndex" + " : " + (currentMissionIndex.Trim() == string.Empty ? "XXX" : currentMissionIndex);
		serializedString += ", lastLocalLogin" + " : " + (lastLocalLogin.Trim() == string.Empty ? "XXX" : lastLocalLogin);
		
		
		serializedString += "}";
		
		return serializedString;
	}
	
	
	//------------
	// String Deserialization
	//------------
	public void DeserializeFromString(string serializedBootSave) {
		// Each key is read only if it is present. Convert.ToInt32 and Convert.ToSingle throw on
		// text that is not a number, and any fields assigned before that point stay changed.
		Dictionary<string, string> elements = JSONHelper.ConvertStringToDict(serializedBootSave);
		
		if (elements.ContainsKey("version")) {
			version = Convert.ToSingle(elements["version"]);
		}
		
		if (elements.ContainsKey("finishedTutorial")) {
			finishedTutorial = Convert.ToInt32(elements["finishedTutorial"]);
		}
		
		if (elements.ContainsKey("finishedTutorialMap")) {
			finishedTutorialMap = Convert.ToInt32(elements["finishedTutorialMap"]);
		}
		
		if (elements.ContainsKey("firstTimeRunning")) {
			firstTimeRunning = Convert.ToInt32(elements["firstTimeRunning"]);
		}
		
		if (elements.ContainsKey("dailyChallengeSeed")) {
			dailyChallengeSeed = Convert.ToInt32(elements["dailyChallengeSeed"]);
		}
		
		if (elements.ContainsKey("dailyChallengeCompleted")) {
			dailyChallengeCompleted = Convert.ToInt32(elements["dailyChallengeCompleted"]);
		}
		
		if (elements.ContainsKey("gamePlaySave")) {
			gamePlaySave = Convert.ToInt32(elements["gamePlaySave"]);
		}

		if (elements.ContainsKey("currentMissionIndex")) {
			currentMissionIndex = elements["currentMissionIndex"];
		}
		
		if(currentMissionIndex == "XXX") {
			currentMissionIndex = string.Empty;
		}
		
		if (elements.ContainsKey("lastLocalLogin")) {
			lastLocalLogin = elements["lastLocalLogin"];
		}
		
		if(lastLocalLogin == "XXX") {
			lastLocalLogin = string.Empty;
		}
	}
}

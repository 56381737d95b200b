/*
 * Keeps the meta inventory of items that persist outside a single run and converts it to and from
 * a JSON-like string. LoadMetaInventory checks for the save file in a subfolder of the user's
 * Personal folder, asks SceneLoader for its contents, and replaces the list with the parsed items.
 * SaveMetaInventory hands the file name to SceneLoader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MetaGameData : MonoBehaviour {

	public List<ItemInstance> metaInventory;

	public static string metaGameDataFileName = "metaDataEnc.sav";

	SceneLoader sceneLoader;

	void Awake () {
		sceneLoader = GameObject.FindGameObjectWithTag ("SceneLoader").GetComponent<SceneLoader> ();
	}

	public void LoadMetaInventory () {
		string path = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal) + "/Shattered Planet/" + metaGameDataFileName;

		if (File.Exists (path)) {
			string serializedMetaInventory = sceneLoader.LoadMetaInventory(metaGameDataFileName);

			DeserializeFromString(serializedMetaInventory);
		}
	}

	public void SaveMetaInventory () {
		sceneLoader.SaveMetaInventory (metaGameDataFileName);
	}

	public string SerializeToString()
	{
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();

		string serializedInstance = "{";

		serializedInstance += "inventory : [";
		foreach (ItemInstance item in metaInventory) {
			serializedInstance += item.SerializeToString () + ", ";
		}
		// Removes the trailing ", " left by the loop. Two items give "{inventory : [A, B]}", and
		// an empty list gives "{inventory : []}".
		serializedInstance = serializedInstance.TrimEnd(',',' ');
		serializedInstance += "]";

		serializedInstance += "}";
		return serializedInstance;
	}

	public void DeserializeFromString(string serializedMetaData)
	{		
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();

		Dictionary<string, string> metaDataDict = JSONHelper.ConvertStringToDict (serializedMetaData);

		// The list is replaced, not merged. A string without an "inventory" key makes the
		// dictionary indexer below throw.
		metaInventory.Clear ();

		foreach (string serializedItem in JSONHelper.ConvertStringToList(metaDataDict["inventory"])) {
			metaInventory.Add (ItemInstance.DeserializeFromString (serializedItem));
		}
	}


}

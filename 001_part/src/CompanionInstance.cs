/*
 * Stores a companion's identity, health and travel counters, and spawns its prefab next to the
 * hero. It converts itself to and from a brace-delimited "key : value" string that JSONHelper
 * parses. Serialization writes live health only while a spawned instance exists, and
 * deserialization reads it back into health. Deserialization also loads the prefab from Resources
 * by name. SpawnCompanion needs prefab to be set first; it stores the new object in instance and
 * registers it as the enemy handler's follower.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CompanionInstance
{
    public const string COMPANION_PATH = "Enemies/Companions/";

    public GameObject prefab;
    public GameObject instance;
    public string name;
    public string enemyName;
    public int health;
    public int distanceTravelledTogether;
    /// <summary>
    /// Keeps 1 when the saved string has no distanceFound key.
    /// </summary>
    public int distanceFound = 1;

    public string SerializeToString()
    {
        string itemStr = "{";

        itemStr += "name : " + this.name + ", ";
        itemStr += "enemyName : " + this.enemyName + ", ";

        // Without a spawned instance the currentHealth key is left out, so deserializing that
        // string leaves health at 0.
        if(instance)
            itemStr += "currentHealth : " + instance.GetComponent<EnemyInstance>().Health.ToString() + ", ";

        itemStr += "distanceFound : " + this.distanceFound.ToString() + ", ";
        itemStr += "distanceTravelledTogether : " + this.distanceTravelledTogether.ToString();

        itemStr += "}";

        return itemStr;
    }

    public static CompanionInstance DeserializeFromString(string serializedItem)
    {
        CompanionInstance newCompanion = new CompanionInstance();

        Dictionary<string, string> dict = JSONHelper.ConvertStringToDict(serializedItem);

        if (dict.ContainsKey("name"))
        {
            // Removes any "(Clone)" suffix, which Unity appends to instantiated object names, so
            // the name can serve as a Resources path.
            newCompanion.name = dict["name"].Replace("(Clone)", string.Empty);
        }

        if (dict.ContainsKey("enemyName"))
        {
            newCompanion.enemyName = dict["enemyName"];
        }

        // The path is the companion folder plus the name; if nothing loads, or the asset is not a
        // GameObject, prefab ends up null.
        newCompanion.prefab = Resources.Load(COMPANION_PATH + newCompanion.name) as GameObject;
        Debug.Log("Companion name: " + newCompanion.name);
        
        if (dict.ContainsKey("currentHealth"))
        {
            // Convert.ToInt32 throws a FormatException when the stored value is not numeric.
            newCompanion.health = System.Convert.ToInt32(dict["currentHealth"]);
        }

        if (dict.ContainsKey("distanceFound"))
        {
            newCompanion.distanceFound = System.Convert.ToInt32(dict["distanceFound"]);
        }
        
        if (dict.ContainsKey("distanceTravelledTogether"))
        {
            newCompanion.distanceTravelledTogether = System.Convert.ToInt32(dict["distanceTravelledTogether"]);
        }

        return newCompanion;
    }

    public void SpawnCompanion()
    {
        MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
        // Finds empty tiles within distance 1 of the hero; list[0] below throws if there are none.
        List<TileInstance> list = map.GetNeighbouringEmptyTiles(GameObject.FindGameObjectWithTag("Hero").GetComponent<LocatableObject>().location, 1);
        GameObject inst = Object.Instantiate(prefab) as GameObject;
        // The new instance must carry EnemyInstance, since it becomes the scene's single follower
        // reference.
        GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().EnemyHandler.follower = inst.GetComponent<EnemyInstance>();
        inst.GetComponent<LocatableObject>().location = list[0].coordinates;

        instance = inst;
    }
}

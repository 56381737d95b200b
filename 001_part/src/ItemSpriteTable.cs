/*
 * Holds the sprite pools for bottles, guns and glyphs and records which pool key each mysterious
 * item has claimed. OnEnable rebuilds the lookup dictionaries from the inspector lists.
 * ItemData.AssignSprite reads and fills the used dictionaries, and the string forms save and merge
 * only those used dictionaries. ResetAll forgets every claim and hides every mystery item again.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ItemSpriteNamePair
{
	public string refID;
	public string itemName;
	public string spriteName;
}

public class ItemSpriteTable : ScriptableObject
{
	/// <summary>
	/// Rebuilt from the matching list in OnEnable, keyed by each entry's refID with its sprite name
	/// as the value.
	/// </summary>
	public Dictionary<string, string> Bottles = new Dictionary<string, string>();
	public Dictionary<string, string> Guns = new Dictionary<string, string>();
	public Dictionary<string, string> Glyphs = new Dictionary<string, string>();
	
	// For saving
	public Dictionary<string, string> UsedBottles = new Dictionary<string, string>();
	public Dictionary<string, string> UsedGuns = new Dictionary<string, string>();
	public Dictionary<string, string> UsedGlyphs = new Dictionary<string, string>();

	public List<ItemSpriteNamePair> bottleSpriteNameList = new List<ItemSpriteNamePair>();
	public List<ItemSpriteNamePair> gunSpriteNameList = new List<ItemSpriteNamePair>();
	public List<ItemSpriteNamePair> glyphSpriteNameList = new List<ItemSpriteNamePair>();
	
	#region Serialization
	public string SerializeToString()
	{
		// Serialize only the "used" pools...
		string serializedString = "{";
		
		serializedString+= "UsedBottles : [";
		foreach (var itemKey in UsedBottles)
		{
			serializedString += itemKey.Key + " : " + itemKey.Value + ", ";
		}
		serializedString = serializedString.TrimEnd(new char[]{ ',', ' '});
		serializedString+= "], ";
		
		serializedString+= "UsedGuns : [";
		foreach (var itemKey in UsedGuns)
		{
			serializedString += itemKey.Key + " : " + itemKey.Value + ", ";
		}
		serializedString = serializedString.TrimEnd(new char[]{ ',', ' '});
		serializedString+= "], ";

		serializedString+= "UsedGlyphs : [";
		foreach (var itemKey in UsedGlyphs)
		{
			serializedString += itemKey.Key + " : " + itemKey.Value + ", ";
		}
		serializedString = serializedString.TrimEnd(new char[]{ ',', ' '});
		serializedString+= "]";
		
		
		serializedString+="}";
		
		return serializedString;
	}
	
	public void DeserializeFromString(string serializedUsedItemSprites)
	{
		// Loaded entries are merged, and a key already present keeps its current value. A missing
		// section name makes the dictionary indexer throw KeyNotFoundException.
		Dictionary<string, string> itemSpriteTableDict = JSONHelper.ConvertStringToDict(serializedUsedItemSprites);
		
		var bottles = JSONHelper.ConvertStringToDict(itemSpriteTableDict["UsedBottles"]);
		foreach (var bottle in bottles)
		{
			Debug.LogWarning(bottle.Key + ": " + bottle.Value);
			if (!UsedBottles.ContainsKey(bottle.Key))
			{
				UsedBottles.Add(bottle.Key,bottle.Value);
			}
		}
		
		var guns = JSONHelper.ConvertStringToDict(itemSpriteTableDict["UsedGuns"]);
		foreach (var gun in guns)
		{
			if (!UsedGuns.ContainsKey(gun.Key))
			{
				UsedGuns.Add(gun.Key,gun.Value);
			}
		}
		
		var glyphs = JSONHelper.ConvertStringToDict(itemSpriteTableDict["UsedGlyphs"]);
		foreach (var glyph in glyphs)
		{
			if (!UsedGlyphs.ContainsKey(glyph.Key))
			{
				UsedGlyphs.Add(glyph.Key,glyph.Value);
			}
		}
	}
	#endregion
	

	public void ResetAll()
	{ 
		UsedBottles.Clear();
		UsedGuns.Clear();
		UsedGlyphs.Clear();

		Debug.Log("Resetting all");

		// Reset all the item states
		Object[] items = Resources.LoadAll("Items/Mystery",typeof(ItemData));
		foreach (var mItem in items)
		{
			ItemData item = mItem as ItemData;
			item.IsRevealed = false;
		}
	}

	private void OnEnable()
	{
		// Initialize the lookup dicts
		Bottles.Clear();
		foreach (ItemSpriteNamePair itemNamePair in bottleSpriteNameList)
		{
			// A refID repeated in a list makes Dictionary.Add throw ArgumentException. The Clear
			// calls stop a repeated OnEnable from failing the same way on the same list.
			Bottles.Add(itemNamePair.refID, itemNamePair.spriteName);
		}
		Guns.Clear();
		foreach (ItemSpriteNamePair itemNamePair in gunSpriteNameList)
		{
			Guns.Add(itemNamePair.refID, itemNamePair.spriteName);
		}
		Glyphs.Clear();
		foreach (ItemSpriteNamePair itemNamePair in glyphSpriteNameList)
		{
			Glyphs.Add(itemNamePair.refID, itemNamePair.spriteName);
		}
	}
}

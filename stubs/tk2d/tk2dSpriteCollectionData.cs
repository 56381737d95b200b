// Stand-in for 2D Toolkit (tk2d): tk2dSpriteCollectionData, a sprite collection as the list of its sprite names (no art).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite collection: a sprite's id is its index in spriteNames.
/// </summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();

	public int Count
	{
		get { return spriteNames.Count; }
	}

	/// <summary>
	/// The id of the named sprite, or -1 when the collection does not hold it.
	/// </summary>
	public int GetSpriteIdByName(string name)
	{
		return spriteNames.IndexOf(name);
	}
}

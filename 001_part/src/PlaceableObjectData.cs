/*
 * Asset holding an attached item and a list of map coordinate offsets.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaceableObjectData : ScriptableObject
{
	public ItemData attachedItem;
	public List<MapCoordinate> offsets;
}

/*
 * Placeable instance extended with a list of map coordinate offsets.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Shattered Planet/Placeables/Multi Tile Placeable Object Instance")]
public class MultiTilePlaceableObjectInstance : PlaceableObjectInstance
{
	public List<MapCoordinate> offsets;
}

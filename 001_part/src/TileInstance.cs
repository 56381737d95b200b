using UnityEngine;

/// <summary>
/// One map tile (tag Tile, a child of the map): its coordinates, its ground and what is on it.
/// The child "Ground" holds the tk2dSprite that shows the terrain. A tile switched inactive has
/// broken away and is no longer part of the map.
/// </summary>
[AddComponentMenu("Shattered Planet/Map/Tile Instance")]
public class TileInstance : MonoBehaviour
{
	public MapCoordinate coordinates = new MapCoordinate(0, 0);
	public TerrainData terrainData;
	[HideInInspector]
	public GroundEffect groundEffect;
	[HideInInspector]
	public Blight blight;
	[HideInInspector]
	public PlaceableObjectInstance placeableObjectInstance;
	[HideInInspector]
	public BaseCharacterInstance characterOnTile;

	/// <summary>
	/// Who may move onto the tile. With the placeable counted, a placeable that overrides the tile
	/// gives its own mask, any other one narrows the ground's mask to what both allow.
	/// </summary>
	public MovementMode GetMovementMask(bool withPlaceable)
	{
		MovementMode mask = terrainData != null ? terrainData.movementMask : MovementMode.None;
		if (withPlaceable && placeableObjectInstance != null)
		{
			if (placeableObjectInstance.overrideTileMovementMask)
			{
				mask = placeableObjectInstance.movementMask;
			}
			else
			{
				mask &= placeableObjectInstance.movementMask;
			}
		}
		return mask;
	}

	/// <summary>
	/// The occupant now stands here: it becomes linked to this tile, a hero uncovers the fog within
	/// its view range, then the ground effect, the blight and the placeable (message OnEnter)
	/// each act on it.
	/// </summary>
	public void OnEnter(GameObject occupant)
	{
		LocatableObject locatable = occupant.GetComponent<LocatableObject>();
		if (locatable != null)
		{
			locatable.SetTile(this);
		}

		HeroInstance hero = occupant.GetComponent<HeroInstance>();
		MapInstance map = transform.parent != null ? transform.parent.GetComponent<MapInstance>() : null;
		if (hero != null && map != null && map.fog != null)
		{
			map.fog.InstantScanFog(coordinates, hero.viewRange);
		}

		if (groundEffect != null)
		{
			groundEffect.OnEnter(occupant);
		}
		if (blight != null)
		{
			blight.OnEnter(occupant);
		}
		if (placeableObjectInstance != null)
		{
			placeableObjectInstance.SendMessage("OnEnter", occupant, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Gives the tile its ground and shows the ground's sprite.
	/// </summary>
	public void SetTerrain(TerrainData terrain)
	{
		terrainData = terrain;
		if (terrain != null && !string.IsNullOrEmpty(terrain.spriteName))
		{
			transform.Find("Ground").GetComponent<tk2dSprite>().SetSprite(terrain.spriteName);
		}
	}

	/// <summary>
	/// Shows or hides the tile and what lies in it (its renderers).
	/// </summary>
	public void SetVisible(bool visible)
	{
		foreach (Renderer part in GetComponentsInChildren<Renderer>())
		{
			part.enabled = visible;
		}
	}
}

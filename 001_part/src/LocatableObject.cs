using UnityEngine;

/// <summary>
/// Puts an object on a map tile. Setting location also moves the tile link, and a character's
/// place as the tile's characterOnTile, to the tile at the new coordinate. A location written on a
/// prefab before Instantiate is copied to the new object.
/// </summary>
[AddComponentMenu("Shattered Planet/Map/Locatable Object")]
public class LocatableObject : MonoBehaviour
{
	[SerializeField]
	private MapCoordinate mLocation = new MapCoordinate(0, 0);

	/// <summary>
	/// The tile at location; null off the map or before the map has tiles.
	/// </summary>
	[System.NonSerialized]
	public TileInstance tile;

	public MapCoordinate location
	{
		get { return mLocation; }
		set
		{
			mLocation = value;
			MapInstance map = FindMap();
			SetTile(map != null ? map.GetTile(value) : null);
		}
	}

	private void Awake()
	{
		MapInstance map = FindMap();
		if (map != null)
		{
			tile = map.GetTile(mLocation);
		}
	}

	private void Start()
	{
		PlaceOnMap();
	}

	/// <summary>
	/// Takes the coordinates of the tile this object is a child of, if any, links the tile and
	/// moves the object onto it.
	/// </summary>
	public void PlaceOnMap()
	{
		MapInstance map = FindMap();
		if (map == null)
		{
			return;
		}
		TileInstance parentTile = transform.parent != null ? transform.parent.GetComponent<TileInstance>() : null;
		if (parentTile != null)
		{
			mLocation = parentTile.coordinates;
		}
		location = mLocation;
		transform.position = map.GetComponent<MapRenderer>().ConvertToRealPosition(mLocation);
	}

	/// <summary>
	/// Links this object to newTile; a character leaves the old tile and becomes the new tile's
	/// characterOnTile.
	/// </summary>
	public void SetTile(TileInstance newTile)
	{
		BaseCharacterInstance character = GetComponent<BaseCharacterInstance>();
		if (character != null && tile != null && tile != newTile && tile.characterOnTile == character)
		{
			tile.characterOnTile = null;
		}
		tile = newTile;
		if (character != null && tile != null)
		{
			tile.characterOnTile = character;
		}
	}

	private static MapInstance FindMap()
	{
		GameObject map = GameObject.FindGameObjectWithTag("Map");
		return map != null ? map.GetComponent<MapInstance>() : null;
	}
}

using UnityEngine;

/// <summary>
/// Lays the map out on screen as an isometric grid (on the Map prefab). A step of +x goes
/// FrontRight (right and down), a step of +y BackRight (right and up); tiles lower on screen sit
/// nearer the camera.
/// </summary>
[AddComponentMenu("Shattered Planet/Map/Map Renderer")]
public class MapRenderer : MonoBehaviour
{
	/// <summary>
	/// Width and height of one tile's diamond on screen.
	/// </summary>
	public float tileWidth = 128f;
	public float tileHeight = 64f;

	/// <summary>
	/// Depth per unit of screen height, so that nearer tiles draw in front.
	/// </summary>
	public float depthPerUnit = 0.01f;

	/// <summary>
	/// World position of the centre of the tile at coord.
	/// </summary>
	public Vector3 ConvertToRealPosition(MapCoordinate coord)
	{
		float screenX = (coord.x + coord.y) * tileWidth * 0.5f;
		float screenY = (coord.y - coord.x) * tileHeight * 0.5f;
		return transform.position + new Vector3(screenX, screenY, screenY * depthPerUnit);
	}

	/// <summary>
	/// The coordinate of the tile whose diamond holds a world position (depth is ignored); the
	/// coordinate may lie off the map.
	/// </summary>
	public MapCoordinate ConvertToMapCoordinate(Vector3 realPosition)
	{
		Vector3 offset = realPosition - transform.position;
		float sum = offset.x / (tileWidth * 0.5f);
		float difference = offset.y / (tileHeight * 0.5f);
		return new MapCoordinate(Mathf.RoundToInt((sum - difference) * 0.5f), Mathf.RoundToInt((sum + difference) * 0.5f));
	}
}

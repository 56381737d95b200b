using UnityEngine;

/// <summary>
/// The fog over one tile (the fog tile prefab, with a tk2dSprite): full fog, half fog at the rim
/// of what the hero has seen, or revealed and gone.
/// </summary>
[AddComponentMenu("Shattered Planet/Map/Fog Instance")]
public class FogInstance : MonoBehaviour
{
	public MapCoordinate coordinates = new MapCoordinate(0, 0);
	public bool revealed;
	public bool halfFog;

	/// <summary>
	/// Shows the fog as its state says: a revealed fog tile is switched off, half fog is drawn half
	/// transparent.
	/// </summary>
	public void Refresh()
	{
		gameObject.SetActive(!revealed);
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		if (sprite != null)
		{
			sprite.color = new Color(1f, 1f, 1f, halfFog ? 0.5f : 1f);
		}
	}
}

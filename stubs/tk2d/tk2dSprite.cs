// Stand-in for 2D Toolkit (tk2d): tk2dSprite, a sprite holding its collection, sprite name, colour and scale as plain state.
using UnityEngine;

/// <summary>
/// A sprite: which picture of which collection, tinted and scaled. Nothing is drawn; a name the
/// collection does not hold is kept and shows blank (id -1).
/// </summary>
public class tk2dSprite : MonoBehaviour
{
	[SerializeField] private tk2dSpriteCollectionData collection;
	[SerializeField] private string spriteName;
	[SerializeField] private Color _color = Color.white;
	[SerializeField] private Vector3 _scale = Vector3.one;

	public tk2dSpriteCollectionData Collection
	{
		get { return collection; }
	}

	public int spriteId
	{
		get { return GetSpriteIdByName(spriteName); }
		set { spriteName = collection != null && value >= 0 && value < collection.Count ? collection.spriteNames[value] : null; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public int GetSpriteIdByName(string name)
	{
		return collection != null ? collection.GetSpriteIdByName(name) : -1;
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	public void SetSprite(string newSpriteName)
	{
		spriteName = newSpriteName;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string newSpriteName)
	{
		collection = newCollection;
		spriteName = newSpriteName;
	}
}

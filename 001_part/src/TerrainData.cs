using UnityEngine;

/// <summary>
/// What a kind of ground is: its name, picture and who may move on it. Loaded from
/// Map/TerrainData and looked up by refID.
/// </summary>
public class TerrainData : ScriptableObject
{
	/// <summary>
	/// Unique name; "Water" is deep water and names holding "crumble" are ground that breaks away.
	/// </summary>
	public string refID;
	/// <summary>
	/// Sprite shown on the tile's "Ground" child.
	/// </summary>
	public string spriteName;
	[MovementMask]
	public MovementMode movementMask = MovementMode.Walking;
	public bool isFlammable;
	/// <summary>
	/// Ground that items cannot target and that shatters away in a shatter blast.
	/// </summary>
	public bool isCrumbleTile;
}

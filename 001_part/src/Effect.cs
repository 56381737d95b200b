/*
 * Base ScriptableObject for game effects. Subclasses override the apply, tick, expiration and
 * removal hooks. The default apply, tick and expiration hooks play soundName through AudioManager,
 * while removal plays nothing. The protected radius helpers find the target's coordinate from its
 * tag and ask the MapInstance on the object tagged Map for tiles or characters within radius.
 */
using UnityEngine;
using System.Collections.Generic;

public class Effect : ScriptableObject {

	[Multiline]
	public string effectDescription;
	
	public string soundName;
	public float radius;

	/// <summary>
	/// This is kept between calls. A target tagged anything other than Tile, Hero or Enemy leaves
	/// the switch without setting it, so the last stored location is used, or (0, 0) on the first
	/// call.
	/// </summary>
	MapCoordinate location = new MapCoordinate(0, 0);
	
	public virtual void OnEffectApplied(GameObject target, GameObject src = null) {
		if(soundName != string.Empty)
		{
			AudioManager.TriggerEvent(soundName, target);
		}
	}
	
	public virtual void OnEffectTick(GameObject target, GameObject src = null) {
		if(soundName != string.Empty)
		{
			AudioManager.TriggerEvent(soundName, target);
		}
	}
	
	public virtual void OnEffectExpiration(GameObject target, GameObject src = null) {
		if(soundName != string.Empty)
		{
			AudioManager.TriggerEvent(soundName, target);
		}
	}
	
	/// <summary>
	/// Unlike the other three hooks, removal plays no sound by default.
	/// </summary>
	public virtual void OnEffectRemoved(GameObject target, GameObject src = null) {
		
	} 
	
	protected List<TileInstance> GetTilesWithinRadius(GameObject target)
	{
		switch(target.tag)
		{
		case "Tile":
			location = target.GetComponent<TileInstance>().coordinates;
			break;
		case "Hero":
			location = target.GetComponent<LocatableObject>().location;
			break;
		case "Enemy":
			location = target.GetComponent<LocatableObject>().location;
			break;
		}
		
		return GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().GetTilesWithinRadius(location, radius);
	}
	
	protected List<BaseCharacterInstance> GetCharactersWithinRadius(GameObject target)
	{
		switch(target.tag)
		{
		case "Tile":
			location = target.GetComponent<TileInstance>().coordinates;
			break;
		case "Hero":
			location = target.GetComponent<LocatableObject>().location;
			break;
		case "Enemy":
			location = target.GetComponent<LocatableObject>().location;
			break;
		}
		
		return GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().GetCharactersWithinRadius(location, radius);
	}
}

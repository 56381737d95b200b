/*
 * Locates the target on the map by its tag and shakes the camera. It then has
 * MapInstance.ExplodeArea deal damageAmount of damageType within radius, using fxExplosionPrefab
 * for the visuals.
 */
using UnityEngine;

public class ExplosionEffect : Effect {
	
	public int damageAmount;
	public DamageType damageType;
	
	public GameObject fxExplosionPrefab;
	
	public override void OnEffectApplied(GameObject target, GameObject src = null) {
		base.OnEffectApplied(target, src);
		
		MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
				
		MapCoordinate location = new MapCoordinate(0, 0);
		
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
		
		//camerarumble
		if(radius < 2) {
			CameraSetup.RumbleScreen(1);
		} else
		{
			CameraSetup.RumbleScreen(2);
		}

		
		map.ExplodeArea(location, radius, damageAmount, damageType, fxExplosionPrefab);
	}
	
	public override void OnEffectTick (GameObject target, GameObject src) {
		base.OnEffectTick(target, src);
		
		// A tick triggers the sound in base.OnEffectTick, then again through the base call inside
		// OnEffectApplied, and explodes again.
		OnEffectApplied(target, src);
	}
}

/*
 * For each tile within radius, puts out blight when the configured groundEffectType is a Blight,
 * or puts out a ground effect whose runtime type matches exactly. Smoke spawns at every non-null
 * tile either way.
 */
using UnityEngine;
using System.Collections.Generic;

public class Extinguish : Effect {
	
	public GroundEffect groundEffectType;
	public GameObject smokeFX;
	
	public override void OnEffectApplied(GameObject target, GameObject src) {
		base.OnEffectApplied(target, src);
		
		List<TileInstance> tilesInRadius = GetTilesWithinRadius(target);
		
		foreach(TileInstance t in tilesInRadius)
		{
			if(t != null)
			{
				// Matching is by exact runtime type, so a subclass of the configured type does not
				// count as a match.
				if(t.blight != null && groundEffectType.GetType() == typeof(Blight))
				{
					t.blight.Extinguish();
				}
				else if(t.groundEffect != null && groundEffectType.GetType() == t.groundEffect.GetType())
				{
					t.groundEffect.Extinguish();
				}
				
				MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
				GameObject g = GameObject.FindGameObjectWithTag("Map");
				// Smoke is placed at each tile's real position whether or not anything was
				// extinguished there.
				Instantiate(smokeFX, g.GetComponent<MapRenderer>().ConvertToRealPosition(t.coordinates), Quaternion.identity);
			}
		}
	}
}

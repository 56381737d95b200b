/*
 * Works out the target's map coordinate from a tile, hero or enemy, then asks the map's
 * GroundEffectManager to place groundEffectPrefab there with this effect's radius and the source.
 */
using UnityEngine;

public class SpawnGroundEffect : Effect
{
	public GameObject groundEffectPrefab;

	//---------------------------------------------------//
	//          Apply the effect to the target           //
	//---------------------------------------------------//
	public override void OnEffectApplied(GameObject target, GameObject src = null)
	{
		base.OnEffectApplied(target, src);

        GroundEffectManager em = GameObject.FindGameObjectWithTag("Map").GetComponent<GroundEffectManager>();

        // Targets with any other tag fall back to coordinate (0, 0).
        MapCoordinate location = new MapCoordinate(0, 0);

        switch (target.tag)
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

        // A missing prefab is only logged; the call below still goes ahead with null.
        if (groundEffectPrefab == null)
        {
            Debug.Log("No effects prefab");
        }

        em.AddGroundEffect(src, groundEffectPrefab, location, this.radius, true);
	}
}

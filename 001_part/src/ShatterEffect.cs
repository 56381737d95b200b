/*
 * Takes the coordinate of a tile, hero or enemy target, shakes the camera according to radius, and
 * asks the map to shatter that area with the configured damage, damage type and explosion prefab.
 */
using UnityEngine;

public class ShatterEffect : Effect
{
    private MapCoordinate location2;
    public GameObject fxExplosionPrefab;
    public int damageAmount;
    public DamageType damageType;

	public override void OnEffectApplied(GameObject target, GameObject src = null)
	{
		base.OnEffectApplied(target, src);
		
        MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();

        // Targets with any other tag fall back to coordinate (0, 0).
        location2 = new MapCoordinate(0, 0);

        switch (target.tag)
        {
            case "Tile":
                location2 = target.GetComponent<TileInstance>().coordinates;
                break;

            case "Hero":
                location2 = target.GetComponent<LocatableObject>().location;
                break;

            case "Enemy":
                location2 = target.GetComponent<LocatableObject>().location;
                break;
        }

        // radius comes from the base Effect. A radius of 0 or 1 gives rumble level 1, and 2 or
        // more gives level 2.
        if (radius < 2)
        {
            Debug.Log("Medium Explosion");
            CameraSetup.RumbleScreen(1);
        }
        else
        {
            Debug.Log("Large Explosion");
            CameraSetup.RumbleScreen(2);
        }
 
        map.ShatterArea(location2, radius, damageAmount, damageType, fxExplosionPrefab);
    }
}

/*
 * Moves a target range tiles in a direction, then resolves what it lands on. The direction comes
 * from its own facing or, for non-heroes with useHeroFacing set, from its position relative to the
 * hero. An off-map or water tile moves it and then makes it fall or die. An enemy occupant is
 * killed unless immune, which aborts the teleport. A non-walkable object is destroyed. Both of
 * those hits damage the teleported target, and an open walkable tile is a plain move.
 * OnTeleportSuccess reads the map, mapRenderer, locObj and coords fields set by OnEffectApplied,
 * so it only works after those are filled.
 */
using UnityEngine;

public class Teleport : Effect
{
    public int range = 3;
    public GameObject teleportParticles;
    /// <summary>
    /// World-space offset from the target at which teleport particles spawn.
    /// </summary>
    private Vector3 particleOffset = new Vector3(-40.0f, 60.0f, -80.0f);
    public int teleportFailDamage = 3; //Damage from teleporting into a building or obstacle
    public string levelToLoad = "loadscreen";
    public bool useHeroFacing = false;

    /// <summary>
    /// Cached on every application for OnTeleportSuccess to use.
    /// </summary>
    private MapInstance map;
    private MapRenderer mapRenderer;
    private BaseAnimManager anim;
    private LocatableObject locObj;
    private MapCoordinate coords;

    public override void OnEffectApplied(GameObject target, GameObject src = null)
    {
        base.OnEffectApplied(target, src);

        // Exits before any lookup when the target is missing or cannot be placed on the map.
        if (target == null || target.GetComponent<LocatableObject>() == null)
            return;
        
        map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();

        mapRenderer = map.GetComponent<MapRenderer>();

        anim = target.GetComponent<BaseAnimManager>();
        locObj = target.GetComponent<LocatableObject>();

        // coords starts at the current tile. If no branch below changes it, the target lands on
        // the tile it already occupies.
        coords = locObj.location;
       
        // locObj is already known non-null here, so this mainly catches a missing BaseAnimManager,
        // which the facing switch needs.
        if (anim == null || locObj == null)
        {
            Debug.Log(this.name + " is missing components. Returning");
            return;
        }

        // Non-hero targets must carry EnemyInstance for this check.
        if (target.tag != "Hero" && target.GetComponent<EnemyInstance>().immuneToTeleport)
        {
            Debug.Log(this.name + " is Immune to Teleport. Returning");
            return;
        }

        if (target.tag == "Hero" && target.GetComponent<HeroInstance>().immuneToTeleport)
        {
            Debug.Log(this.name + " is Immune to Teleport. Returning");
            return;
        }
        
        if (this.useHeroFacing && target.tag != "Hero")
        {
            //Draw a hypothetical line from the target to the hero
            //If position of target is on left side of hero, teleport right..etc
            #region Coordinate Code
            GameObject hero = GameObject.FindGameObjectWithTag("Hero");
            LocatableObject heroLoc = hero.GetComponent<LocatableObject>();
            Vector3 heroVec, locVec, diffVector;

            // Both positions get the same shift, so it cancels out in diffVector.
            heroVec = mapRenderer.ConvertToRealPosition(heroLoc.location) - (0.5f * Vector3.forward);
            locVec = mapRenderer.ConvertToRealPosition(locObj.location) - (0.5f * Vector3.forward);

            diffVector = locVec - heroVec;

            // The signs of the world-space x and y difference pick a quadrant. For example, a
            // target up and to the right of the hero at (5, 5) with range 3 goes to (5, 8).
            if (diffVector.x > 0 && diffVector.y > 0)    
            {
                //Back Right or Top Right. Return something above hero
                coords = new MapCoordinate(locObj.location.x, locObj.location.y + range);
            }
            else if (diffVector.x > 0 && diffVector.y < 0)
            {
                //Front right or bottom right. Return something right of hero
                coords = new MapCoordinate(locObj.location.x + range, locObj.location.y);
            }
            else if (diffVector.x < 0 && diffVector.y > 0)
            {
                //Back left or top left. Return something left of hero
                coords = new MapCoordinate(locObj.location.x - range, locObj.location.y);
            }
            else if (diffVector.x < 0 && diffVector.y < 0)
            {
                //Front left or bottom left. Return something bottom of hero
                coords = new MapCoordinate(locObj.location.x, locObj.location.y - range);
            }
            else
            {
                // Diagonal moves use half the range, floored: range 3 gives 1 per axis, and range
                // 1 gives 0, so the target stays put.
                int halfRange = Mathf.FloorToInt(range * 0.5f);

                // These cases need an exactly zero axis difference. If both axes are zero, none of
                // them match and coords stays at the current tile.
                if (diffVector.x == 0 && diffVector.y < 0)
                {//Back
                    coords = new MapCoordinate(locObj.location.x + halfRange, locObj.location.y - halfRange);//Back Right
                }
                else if (diffVector.x == 0 && diffVector.y > 0)
                {//Front
                    coords = new MapCoordinate(locObj.location.x - halfRange, locObj.location.y + halfRange);//Front Left
                }
                else if (diffVector.x < 0 && diffVector.y == 0)
                {//Right
                    coords = new MapCoordinate(locObj.location.x - halfRange, locObj.location.y - halfRange);//Back Left
                }
                else if (diffVector.x > 0 && diffVector.y == 0)
                {//Left
                    coords = new MapCoordinate(locObj.location.x + halfRange, locObj.location.y + halfRange);//Front Right
                }
            }
            #endregion
        }
        else
        {
            // A facing outside these four leaves coords at the current tile.
            switch (anim.facing)
            {
                case Facing.BackRight:
                    //Teleport Up
                    coords = new MapCoordinate(locObj.location.x, locObj.location.y + range);
                    break;

                case Facing.FrontRight:
                    //Teleport Right
                    coords = new MapCoordinate(locObj.location.x + range, locObj.location.y);
                    break;

                case Facing.BackLeft:
                    //Teleport Left
                    coords = new MapCoordinate(locObj.location.x - range, locObj.location.y);
                    break;

                case Facing.FrontLeft:
                    //Teleport Down
                    coords = new MapCoordinate(locObj.location.x, locObj.location.y - range);
                    break;
            }
        }
 
        TileInstance queryTile = map.GetTile(coords);

        // A null tile or a water tile counts as a fall: the target is moved first, then falls or
        // dies.
        if (queryTile == null || queryTile.terrainData.refID == "Water")
        {
            // Passing a null tile makes OnTeleportSuccess skip the tile's OnEnter call.
            this.OnTeleportSuccess(target, queryTile);

            if (target.tag == "Hero")
            {
                // Heroes run their Fall coroutine. Other targets get a Die message with
                // DeathType.Fall, which is ignored if nothing receives it.
                target.GetComponent<HeroInstance>().StartCoroutine("Fall", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                target.SendMessage("Die", DeathType.Fall, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            EnemyInstance enemyObstacle = map.GetEnemy(coords);

            if (enemyObstacle != null)
            {
                // An immune occupant cancels the whole teleport, and the target stays where it
                // was.
                if (enemyObstacle.immuneToTeleport)
                {
                    Debug.Log("Teleport Invalid");
                    return;
                }

                this.OnTeleportSuccess(target, queryTile);
                enemyObstacle.Die(DeathType.Teleport);
                // The occupant dies, and the target takes teleportFailDamage with no source and
                // DamageType.None, passed through CombatManager.CalculateDamage.
                target.SendMessage("TakeDamage", CombatManager.CalculateDamage(new AttackEvent(null, this.teleportFailDamage, DamageType.None, true, false, false), target));

            }
            else if (queryTile.placeableObjectInstance != null && (queryTile.placeableObjectInstance.movementMask & MovementMode.Walking) == 0)
            {
                Debug.Log("Destroying obstacle");
                
                this.OnTeleportSuccess(target, queryTile);

                queryTile.placeableObjectInstance.StartCoroutine("DeathTeleport");

                target.SendMessage("TakeDamage", CombatManager.CalculateDamage(new AttackEvent(null, this.teleportFailDamage, DamageType.None, true, false, false), target));
            }
            //Valid Area. Move
            else if ((queryTile.GetMovementMask(false) & MovementMode.Walking) != 0)
            {
                this.OnTeleportSuccess(target, queryTile);
            }
            else
            {
                // Any other tile blocks the teleport without moving or harming the target.
                return;
            }
        }
    }

    private void OnTeleportSuccess(GameObject target, TileInstance tile)
    {
        //Particles, Map Stuff
        GameObject instance = Instantiate(teleportParticles, target.transform.position + particleOffset, Quaternion.identity) as GameObject;

        instance.transform.parent = target.transform;

        GameObject particleInst = Instantiate(teleportParticles, target.transform.position + particleOffset, Quaternion.identity) as GameObject;


        // The logical location and the world position are both set, so map queries and rendering
        // agree.
        locObj.location = coords;
        target.transform.position = mapRenderer.ConvertToRealPosition(coords);

        if (target.tag == "Hero")
        {
            HeroInstance hero = target.GetComponent<HeroInstance>();

            // Clears fog around the new spot by the hero's view range and refreshes visible
            // objects there.
            map.fog.InstantScanFog(coords, hero.viewRange);

            map.updateVisibleObject(coords, true, true);

            Debug.Log("ViewRange: " + hero.viewRange + "Range: " + range);
        }

        // Lets the landing tile run its enter behaviour; falls pass a null tile and skip this.
        if (tile != null)
            tile.OnEnter(target);
    }
}

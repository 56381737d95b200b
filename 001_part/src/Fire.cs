/*
 * Turns a ground effect into a fire that burns for a few turns, spreads once, and then dies out.
 * Start removes the fire straight away on water, blighted or teleporter tiles, and otherwise burns
 * any qualifying object on the tile and rolls random spread and extinguish timings. Each Tick
 * measures elapsed turns as maxDuration minus currentTurnsLeft. While that is within
 * fireSpreadTurns, the ground is shaded darker. On the first turn past it, the sprite becomes
 * embers, new fires are spawned on up to two flammable neighbours through GroundEffectManager, and
 * the tile turns to ash or is hidden. Once elapsed passes fireExtinguishTurns, the manager
 * destroys the fire.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fire : GroundEffect
{
	MapInstance map;

	public TileInstance tile;

	tk2dSprite groundSprite;

	public TerrainData ashTerrain;

	public TerrainData ashCrumbleTerrain;

	[HideInInspector] public bool allowSpreading = false;

	/// <summary>
	/// Set only at the end of Start, so a Tick that arrives before Start has run does nothing.
	/// </summary>
	bool init = false;

	int fireSpreadTurns = 3;

	int fireExtinguishTurns = 10;

	// Use this for initialization
	void Start () {
		transform.localPosition = new Vector3(0, 0, -2);

		map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		tile = transform.parent.GetComponent<TileInstance>();

		groundSprite = tile.transform.Find("Ground").GetComponent<tk2dSprite>();

		if (tile.terrainData.refID.Contains("Water")) {
			Destroy (gameObject);
		}

		if (tile.blight != null) {
			Destroy (gameObject);
		}

		if (tile.placeableObjectInstance != null) {
			if (tile.placeableObjectInstance.tag == "Teleporter") {
				Destroy (gameObject);
			}
			else {
				DestroyPlaceable (tile.placeableObjectInstance);
			}
		}

		GetComponent<tk2dSprite>().SetSprite ("GroundEffect_Fire1");
		GetComponent<tk2dSpriteAnimator>().enabled = true;
		GetComponent<tk2dSpriteAnimator>().Play();

		allowSpreading = true;

		// Starts the countdown that Tick's elapsed-turn arithmetic relies on.
		currentTurnsLeft = maxDuration;

		// Random.Range with ints excludes the upper bound, so spreading happens after 1 to 3 turns
		// and burning out after 5 to 9. That keeps the extinguish point later than the spread
		// point.
		fireSpreadTurns = Random.Range (1, 4);
		fireExtinguishTurns = Random.Range (5, 10);

		init = true;
	}

	public override void Tick ()
	{
		if (!init) return;

		isProcessingTick = true;
		hasBeenEntered = false;

		currentTurnsLeft--;

		// Example with maxDuration 10 and fireSpreadTurns 2: tick 1 gives elapsed 1 and a 50%
		// tint, tick 2 gives elapsed 2 and the full tint, and tick 3 gives elapsed 3, which falls
		// to the ember branch. After that, allowSpreading is false, so only the last branch can
		// match.
		if (maxDuration - currentTurnsLeft <= fireSpreadTurns && allowSpreading == true) {
			groundSprite.color = Color.Lerp (Color.white, new Color (0.8f, 0.8f, 0.8f), (float)(maxDuration - currentTurnsLeft) / fireSpreadTurns);
		}
		else if (maxDuration - currentTurnsLeft > fireSpreadTurns && allowSpreading == true) {
			GetComponent<tk2dSprite> ().SetSprite ("GroundEffect_Ember");
			GetComponent<tk2dSpriteAnimator> ().enabled = false;

			Spread ();
			// Cleared after Spread, not before, because DestroyPlaceable returns early when the
			// flag is false and would then leave the neighbours' objects unburnt.
			allowSpreading = false;
			if (tile.terrainData.refID.Contains ("crumble")) {
				tile.gameObject.SetActive (false);
			}
			else {
				TurnTileToAsh ();
			}

		}
		else if (maxDuration - currentTurnsLeft > fireExtinguishTurns) {
			isProcessingTick = false;
			GameObject.FindGameObjectWithTag ("Map").GetComponent<GroundEffectManager> ().DestroyGroundEffect (this);
			return;
		}

		isProcessingTick = false;
	}

	public override void Extinguish () {
		base.Extinguish ();

		TurnTileToAsh ();
	}

	void TurnTileToAsh () {
		// The guard stops an already-ashen tile from rerolling its ash sprite. The range gives
		// "Tile_Ashes1" or "Tile_Ashes2".
		if (tile.terrainData != ashTerrain) {
			groundSprite.SetSprite ("Tile_Ashes" + Random.Range (1, 3));
			groundSprite.color = Color.white;

			tile.terrainData = ashTerrain;
		}
	}

	void Spread () {
		List<TileInstance> tiles = map.GetNeighbouringTiles (tile.coordinates);

		GroundEffectManager gem = map.gameObject.GetComponent<GroundEffectManager> ();

		// Picks 1 or 2 neighbours. They are taken in the order GetNeighbouringTiles returns them,
		// not at random.
		int spreadReach = Random.Range (1, 3);
		int counterFlameSpread = 0;

		// Only neighbours with no ground effect, no blight, no teleporter and flammable terrain
		// are candidates.
		tiles = tiles.FindAll (
			delegate(TileInstance n)
		{
			return n.groundEffect == null && n.blight == null && (n.placeableObjectInstance == null || n.placeableObjectInstance.tag != "Teleporter") && n.terrainData.isFlammable == true;
		}
		);

		for (int i = 0; i < spreadReach; i++) {
			if (i >= tiles.Count)
				break;
			// This fire's own GameObject is used as the prefab, with radius 0 and no placeable
			// check. AddGroundEffect's loops then cover only offset (0,0), so exactly one tile is
			// lit.
			gem.AddGroundEffect (source, gameObject, tiles [i].coordinates, 0, false);

			DestroyPlaceable (tiles[i].placeableObjectInstance);
		}
	}

	void DestroyPlaceable (PlaceableObjectInstance placeable) {
		if (allowSpreading == false)
			return;

		if (placeable != null) {
			// Only items, event spawners, shops, locks and mushroom obstacles burn; every other
			// placeable is left alone.
			if (placeable.GetComponent<ItemPlaceable>() 
				|| placeable.GetComponent<EventSpawner>() 
				|| placeable.GetComponent<ShopSpawner>() 
				|| placeable.GetComponent<LockPlaceable>()) {

				// The object is activated first because Unity cannot start a coroutine on an
				// inactive GameObject.
				placeable.gameObject.SetActive (true);

				placeable.StartCoroutine ("DeathFire");
			}
			else {
				Obstacle o = placeable.GetComponent<Obstacle>();

				if (o != null && o.type == ObstacleType.Mushroom) {
					placeable.gameObject.SetActive (true);

					placeable.StartCoroutine ("DeathFire");
				}
			}
		}
	}
}

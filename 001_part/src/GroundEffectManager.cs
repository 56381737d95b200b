/*
 * Spawns ground-effect prefabs over an area of map tiles, keeps every live effect in
 * groundEffects, ticks them each turn and removes them. AddGroundEffect records the centre tile's
 * position in the shared startLocation field, then chooses which tile offsets to fill.
 * DrawGroundEffect must run after it, because each spawned effect starts at that centre and is
 * flung out to its own tile. Blights are stored in the tile's blight slot and survive being
 * replaced. Other effects replace whatever non-blight effect the tile held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GroundEffectManager : MonoBehaviour {

	public bool isProcessingTick = false;

	/// <summary>
	/// Holds only the most recently spawned effect; each DrawGroundEffect call overwrites it.
	/// </summary>
	GameObject groundEffectSpawner;

	[HideInInspector] public List<GroundEffect> groundEffects;

	Vector3 startLocation;

	int tickCounter = 0;

	public void AddGroundEffect (GameObject source, GameObject groundEffectsPrefab, MapCoordinate location, float radius, bool checkPlaceable = true)
	{
		TileInstance t = GameObject.FindGameObjectWithTag ("Map").GetComponent<MapInstance> ().GetTile (location);
		startLocation = t.transform.position + new Vector3(0, 0, -2);

		// A whole-number radius gives a disc measured by straight-line distance. Radius 1 yields
		// the 5-tile plus shape, and radius 2 yields 13 tiles. For odd radii above 1, the four
		// diagonal offsets where |x| = |y| = radius − 1 are dropped; with radius 3, (±2, ±2) lies
		// at distance 2.83 but is skipped.
		if (radius % 1 == 0) {
			for(int xVal = -Mathf.FloorToInt(radius); xVal < Mathf.FloorToInt(radius) + 1; xVal++) {
				for (int yVal = -Mathf.FloorToInt(radius); yVal < Mathf.FloorToInt(radius) + 1; yVal++) {
		
					if (Vector2.Distance (new Vector2(xVal, yVal), new Vector2 (0, 0)) <= radius) {
						MapCoordinate tileCoords = new MapCoordinate (location.x + xVal, location.y + yVal);

						if (radius % 2 != 0) {
							if (Mathf.Abs (xVal) != Mathf.Abs (yVal) || Mathf.Abs (xVal) != radius - 1 || radius - 1 == 0) {
								DrawGroundEffect (source, groundEffectsPrefab, tileCoords, radius, checkPlaceable);
							}
						} else {
							DrawGroundEffect (source, groundEffectsPrefab, tileCoords, radius, checkPlaceable);
						}
					}
				}
			}
		}
		else {
			// A fractional radius fills the whole square instead, of side 2·floor(radius)+1, so
			// radius 1.5 covers 3×3 = 9 tiles.
			for(int xVal = -Mathf.FloorToInt(radius); xVal < Mathf.FloorToInt(radius) + 1; xVal++) {
				for (int yVal = -Mathf.FloorToInt(radius); yVal < Mathf.FloorToInt(radius) + 1; yVal++) {
					MapCoordinate tileCoords = new MapCoordinate (location.x + xVal, location.y + yVal);

					DrawGroundEffect (source, groundEffectsPrefab, tileCoords, radius, checkPlaceable);

				}
			}
		}
	}

	void DrawGroundEffect(GameObject source, GameObject groundEffectsPrefab, MapCoordinate location, float radius, bool checkPlaceable = true) {

		MapInstance map = GameObject.FindGameObjectWithTag ("Map").GetComponent<MapInstance> ();

		TileInstance t = null;
	
		t = map.GetTile (location);
		
		if (t != null) {
			// The tile is skipped when none of the movement modes it allows overlap the effect's
			// mask.
			if ((t.GetMovementMask (checkPlaceable) & groundEffectsPrefab.GetComponent<GroundEffect> ().movementMask) == 0) {
				Debug.Log ("Initial tile is not legal");
				return;
			}
				
			// A blight already on the tile is never destroyed here; any other existing effect is
			// unregistered and removed before the new one takes its place.
			if (t.groundEffect != null && t.groundEffect.GetType () != typeof(Blight)) {
				groundEffects.Remove (t.groundEffect);
				Destroy (t.groundEffect.transform.gameObject);
				t.groundEffect = null;
			}

			// Every tile's effect is instantiated at the area's centre and parented to its target
			// tile. BlastOutward later moves it to endLocation.
			groundEffectSpawner = (GameObject)Instantiate (groundEffectsPrefab, startLocation, Quaternion.identity);
			groundEffectSpawner.GetComponent<GroundEffect> ().endLocation = t.transform.position + new Vector3 (0, 0, -2);
			groundEffectSpawner.GetComponent<GroundEffect> ().startLocation = startLocation;
			groundEffectSpawner.GetComponent<GroundEffect> ().source = source;

			// DestroyGroundEffect relies on this parent link to find the owning TileInstance.
			groundEffectSpawner.transform.parent = t.transform;

			groundEffectSpawner.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

			// Sets the countdown at spawn so Tick sees a full duration.
			groundEffectSpawner.GetComponent<GroundEffect>().currentTurnsLeft = groundEffectSpawner.GetComponent<GroundEffect> ().maxDuration;

			if (groundEffectSpawner.GetComponent<GroundEffect> ().GetType () == typeof(Blight)) {
				t.blight = ((Blight)groundEffectSpawner.GetComponent<Blight> ());
				groundEffects.Add (t.blight);
			} else {
				t.groundEffect = groundEffectSpawner.GetComponent<GroundEffect> ();
				groundEffects.Add (t.groundEffect);
			}
			
			groundEffectSpawner.SendMessage ("BlastOutward", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void DestroyGroundEffect(GroundEffect groundEffect) {
		groundEffects.Remove (groundEffect);
		Destroy (groundEffect.transform.gameObject);
		// Unity destroys objects at the end of the frame, so the parent transform is still
		// readable right after Destroy.
		groundEffect.transform.parent.GetComponent<TileInstance>().groundEffect = null;
	}

	public IEnumerator Tick () {
		isProcessingTick = true;

		groundEffects.TrimExcess ();

		// Runs backwards because an effect's Tick can call DestroyGroundEffect and remove itself
		// from the list, which leaves lower indices unshifted. Destroyed Unity objects compare
		// equal to null and are skipped.
		for (int i = groundEffects.Count - 1; i >= 0; i--) {
			if (groundEffects[i] != null)
				groundEffects[i].SendMessage("Tick", SendMessageOptions.DontRequireReceiver);
		}

		tickCounter++;
		isProcessingTick = false;

		// Every effect is ticked synchronously; the coroutine finishes within the same frame.
		yield break;
	}

}

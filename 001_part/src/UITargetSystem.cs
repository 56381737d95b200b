/*
 * Builds target markers around the hero for an item's reach and moves a highlight between them.
 * AddTargetOverlay clears the old markers, then spawns one child per tile within Manhattan range
 * that is neither fully fogged nor crumbling, recording each in tileList by coordinate.
 * RemoveTargetOverlay empties that map and destroys all children. While markers are shown, the
 * hero's path renderer stays hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using SmoothMoves;
using System.Linq;

public class UITargetSystem : MonoBehaviour {
	public Dictionary <MapCoordinate,BoneAnimation> tileList = new Dictionary <MapCoordinate, BoneAnimation>(); 
	public GameObject targetPrefab;
	public GameObject hero;
	GameObject targetSpawner;
	public MapCoordinate highlightedCoord;

	/// <summary>
	/// Does nothing when there are no markers. Otherwise it turns off the previous highlight and
	/// turns on the new one, but only for coordinates that have markers.
	/// </summary>
	public void HighlightTile( MapCoordinate coord ){
		if( tileList.Count < 1 ){
			return;
		}
		if(tileList.ContainsKey(highlightedCoord)){
			tileList[highlightedCoord].Play ("TargetOff");
		}
		if(tileList.ContainsKey(coord)){
			tileList[coord].Play("TargetOn");
		}
		highlightedCoord = coord;
	}

	public void AddTargetOverlay(ItemData item){
		float targetRange = item.maxRange + item.bonusRange;
		MapInstance map= GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		hero = GameObject.FindGameObjectWithTag("Hero");
		MapCoordinate heroCoord = hero.GetComponent<LocatableObject>().location;
		MapCoordinate coord;
		TileInstance tile = null;
		RemoveTargetOverlay();
		GameObject.FindGameObjectWithTag("Hero").GetComponentInChildren<InputHandler>().hidePathRenderer = true;
		// The square scan uses the floored range, so a range of 2.5 covers offsets -2 to 2, and
		// the Manhattan check below trims the corners.
		for( int i = -Mathf.FloorToInt(targetRange); i < Mathf.FloorToInt(targetRange) + 1; i++){
			for( int j = -Mathf.FloorToInt(targetRange); j < Mathf.FloorToInt(targetRange) + 1; j++){
				coord = new MapCoordinate(heroCoord.x + i, heroCoord.y + j);
				tile = map.GetTile(coord);
				if( tile== null){
					continue;
				}
				if(heroCoord.CalculateManhattanDistanceBetweenCoordinates(coord) > targetRange ){
					continue;
				}
				if(!map.fog.IsTotallyFoggedAtCoordinate(coord) && !tile.terrainData.isCrumbleTile) {
					// The hero's own tile is skipped only when the item is revealed and its target
					// mask lacks Self.
					if( heroCoord.x == coord.x && heroCoord.y ==coord.y && ( item.targetMask & ItemTargetOption.Self ) == 0 && item.IsRevealed ) continue;
					targetSpawner = null;
					targetSpawner = (GameObject)Instantiate(targetPrefab, tile.transform.position + new Vector3(0,0,-3), Quaternion.identity);
					targetSpawner.transform.parent = transform;
					targetSpawner.GetComponent<BoneAnimation>().Play("TargetOff");
					tileList.Add(coord, targetSpawner.GetComponent<BoneAnimation>());
				}
			}
		}
	}


	public void RemoveTargetOverlay(){
		tileList.Clear();
		List<GameObject> children = new List<GameObject>();
		GameObject.FindGameObjectWithTag("Hero").GetComponentInChildren<InputHandler>().hidePathRenderer = false;
		foreach (Transform child in transform) children.Add(child.gameObject);
		children.ForEach(child => Destroy(child));
	}
}

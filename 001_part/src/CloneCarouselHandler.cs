/*
 * Builds the clone carousel. When the counts differ, it instantiates a Clone per prefab under this
 * object. It places each clone at spot offset plus its index, clamped to the ends of the list. The
 * clone that uses the hero's animation prefab receives the hero's current sprite id.
 */
using UnityEngine;

public class CloneCarouselHandler : BaseCarouselHandler {
	
	public override void InitializeClones() {
		HeroAnimationManager heroAnimationManager = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroAnimationManager>();
		
		if(clones.Count != clonePrefabs.Count) {
			for(int i = 0; i < clonePrefabs.Count; i++) {
				GameObject newClone = Instantiate(clonePrefabs[i]) as GameObject;
				
				newClone.transform.parent = this.transform;
				
				clones.Add(newClone.GetComponent<Clone>());
			}
		}
		
		for(int i = 0; i < clones.Count; i++) {
			
			// Example: with 5 spots and an offset of 3, clones 0, 1 and 2 go to spots 3, 4 and 4.
			if(offset + i >= spots.Count) {
				clones[i].Initialize(spots[spots.Count - 1], spots.Count-1);
			}
			
			else if(offset + i < 0) {
				clones[i].Initialize(spots[0], 0);
			}
			
			else {
				clones[i].Initialize(spots[offset + i], offset + i);
			}
			
			if(offset + i < spots.Count && offset + i >= 0) {
				clones[i].Initialize(spots[offset + i], offset + i);
			}
			
			if(clones[i].animPrefab == heroAnimationManager.HeroAnimationPrefab) {
				startClone = clones[i];
			}
		}
		
		if(startClone != null) {
			startClone.data.currentID = heroAnimationManager.currentID;
		}
	}
	
	public void CheckForPurchase() {
		for(int i = 0; i < clones.Count; i++) {
		}
	}
}

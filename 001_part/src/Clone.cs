/*
 * Defines serializable data for a selectable clone character, with named sprite sets that are each
 * tagged by an id. Clone.Initialize fills every set's hidden part names from its id. ChangeSprite
 * swaps each body part on boneAnim from its default-id name to the chosen set's name, skipping any
 * parts the data flags turn off, then records currentID.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CloneData : BaseCloneData
{
	public string refID;
	public HeroGender gender;
	public string name;
	public string atlasName;
	public bool longHair;
	
	public string defaultID = "A";
	public string currentID = "A";
	
	public bool useTorso = true;
	public bool useFrontHair = true;
	
	public List<CloneSpriteNameSet> spriteNames = new List<CloneSpriteNameSet>();
}

[System.Serializable]
public class CloneSpriteNameSet 
{
	public string uiHead;
	public string atlasName;
	
	public string id = "A";
	
	[HideInInspector] public string frontTorso;
	[HideInInspector] public string frontHead;
	[HideInInspector] public string backHead;
	[HideInInspector] public string frontHair;
	[HideInInspector] public string backHair;
	[HideInInspector] public string ponytail;
}

public class Clone : BaseClone {
	
	public ClassData classData;
	
	public override void Initialize(CloneTweenData tweenData, int index) {
		base.Initialize(tweenData, index);
		
		GenerateSpriteNames();
		
		if(classData != null) {
			classData.LoadData();
		}
	}
		
	void GenerateSpriteNames() {
		foreach(CloneSpriteNameSet set in data.spriteNames)
		{
			// Example: id "B" gives F_torsoB, F_headB, B_headB, F_hairB, B_hairB and hair2B.
			set.frontTorso 		= "F_torso" 	+ set.id;
			set.frontHead 		= "F_head" 		+ set.id;
			set.backHead 		= "B_head" 		+ set.id;
			set.frontHair 		= "F_hair" 		+ set.id;
			set.backHair 		= "B_hair" 		+ set.id;
			set.ponytail 		= "hair2" 		+ set.id;
		}
	}
	
	public void ChangeSprite(string id) {
		// List.Find returns null when no set has this id, and the set.atlasName reads below would
		// then throw.
		CloneSpriteNameSet set = data.spriteNames.Find(s => s.id == id);
		
		if(boneAnim) {
			boneAnim.RestoreTextures();
			
			if(data != null && data.useTorso) {
				// Each swap maps a default-id part, such as F_torsoA, to the same part of the
				// chosen set within that set's atlas.
				boneAnim.SwapTexture(set.atlasName, "F_torso" 	+ data.defaultID, set.atlasName, set.frontTorso);
			}
			
			boneAnim.SwapTexture(set.atlasName, "F_head" 	+ data.defaultID, set.atlasName, set.frontHead);
			boneAnim.SwapTexture(set.atlasName, "B_head" 	+ data.defaultID, set.atlasName, set.backHead);
			
			if(data.useFrontHair) {
				boneAnim.SwapTexture(set.atlasName, "F_hair" 	+ data.defaultID, set.atlasName, set.frontHair);	
			}
			
			boneAnim.SwapTexture(set.atlasName, "B_hair" 	+ data.defaultID, set.atlasName, set.backHair);
			
			if(data.longHair) {
				boneAnim.SwapTexture(set.atlasName, "hair2"		+ data.defaultID, set.atlasName, set.ponytail);
			}
		} 
		
		// This is recorded even when boneAnim is missing.
		data.currentID = id;
	}
}

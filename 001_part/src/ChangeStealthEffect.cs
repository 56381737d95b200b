using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class StealthData : IComparer<StealthData>
{
	public CharacterType type;
	public int amount;
	
	[HideInInspector]
	public string sourceName;
	
	//Compare
	#region IComparer<StealthData> Members
	
	public int Compare(StealthData a, StealthData b)
	{
		if(a.amount > b.amount)
		{
			return -1;
		}
		else if(a.amount < b.amount)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}
	
	#endregion
}

public class ChangeStealthEffect : Effect {

	public int amount;
	
	public bool turnTargetInvisible;
	
	public StealthData data;
	
	public override void OnEffectApplied(GameObject target, GameObject src) {
		base.OnEffectApplied(target, src);
		
		BaseCharacterInstance character = target.GetComponent<BaseCharacterInstance>();
		
		// The table is keyed by the effect asset's name, so each source appears at most once.
		StealthData existingData = character.stealthTable.Find(s => s.sourceName == this.name);
		
		if(existingData == null) {
			//table doesnt yet contain our source
			// Stealth is added only with the source's entry, so a tick or second application does
			// not add it again and removal takes back exactly what was added.
			character.stealth += amount;
			data.sourceName = this.name;
			character.stealthTable.Add(data);
		} else {
			//There is an exact copy of this data already in the table
		}
		
		if(turnTargetInvisible) {
			target.GetComponent<BaseAnimManager>().BecomeInvisible();
		}
	}
	
	public override void OnEffectTick(GameObject target, GameObject src) {
		// OnEffectApplied plays the sound through the base.
		OnEffectApplied(target, src);
	}
	
	public override void OnEffectExpiration(GameObject target, GameObject src) {
		OnEffectRemoved(target, src);
	}
	
	public override void OnEffectRemoved(GameObject target, GameObject src) {

		BaseCharacterInstance character = target.GetComponent<BaseCharacterInstance>();
		// One amount is subtracted, matching the one addition made with the table entry.
		character.stealth -= amount;
		StealthData stealthData = character.stealthTable.Find(s => s.sourceName == this.name);
		
		if(stealthData != null) {
			character.stealthTable.Remove(stealthData);
		}
		
		if(turnTargetInvisible) {
			target.GetComponent<BaseAnimManager>().BecomeVisible();
		}
	}
}

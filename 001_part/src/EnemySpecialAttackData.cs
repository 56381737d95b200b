/*
 * Asset describing an enemy special attack. Applying it runs each listed effect on the target,
 * then sends each listed buff to the target as an AddBuff message.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpecialAttackData : ScriptableObject
{
	public string refID;
	public string specialName;
	[Multiline]
	public string description;
	public int activationChance;
	public List<Effect> effects;
	public List<BuffData> buffs;
	public TargetType targetType;
	
	public void OnEffectApplied(GameObject target, GameObject src){
		if(target == null){
			Debug.Log("Target is null?!");
		}
		foreach(Effect fx in effects){
            if(fx == null){
				Debug.Log("Effect is null!");
				// A null entry ends the loop, so effects listed after it are not applied.
				break;
			}
			fx.OnEffectApplied(target, src);
		}
		
		foreach(BuffData buff in buffs){
			// Each buff gets its own instance, tied to this target and source.
			target.SendMessage("AddBuff", new BuffInstance(buff, target, src), SendMessageOptions.DontRequireReceiver);
		}
	}
}

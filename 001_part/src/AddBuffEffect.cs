/*
 * Event effect that always buffs the hero found by tag, whatever target is passed, using a new
 * instance of the configured buff.
 */
using UnityEngine;

public class AddBuffEffect : EventOptionEffect 
{
	public BuffData buff;
	
	public override void OnEffectApplied (GameObject target, GameObject src = null)
	{
		base.OnEffectApplied (target, src);
		
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		hero.AddBuff(new BuffInstance(buff, target, src));
	}
	
}

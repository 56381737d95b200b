/*
 * Event effect that replaces the hero's status with a fresh instance of the configured status, but
 * only when the target is tagged Hero.
 */
using UnityEngine;

public class ChangeStatusEffect : EventOptionEffect 
{
	public Status newStatus;
	
	public override void OnEffectApplied (GameObject target, GameObject src = null)
	{
		base.OnEffectApplied (target, src);
		
		if(target.tag == "Hero"){
            HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
            hero.Status = new StatusInstance(newStatus);
		}
		
	}
	
	public override void OnEffectTick (GameObject target, GameObject src)
	{
        // Each tick reapplies the effect, so the status is recreated every tick.
        OnEffectApplied(target, src);
	}
}

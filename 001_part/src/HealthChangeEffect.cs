/*
 * An effect that changes the health of each character GetCharactersWithinRadius finds around the
 * target, both on apply and on every tick. Positive amounts heal heroes and enemies directly.
 * Negative amounts go through CalculateDamage as direct damage, with no evasion or crit, then
 * through TakeDamage, skipping characters whose type is outside characterType.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealthChangeEffect : Effect {

	public int healthChangeAmount; //Negative number of damage to deal.
	public DamageType damageType;
	public GameObject headEffectParticle;
	public bool isUnavoidable;
	[CharacterMask]
	public CharacterType characterType = CharacterType.All;
	public bool playDamageAnim = true;
	
	public override void OnEffectApplied(GameObject target, GameObject src = null)
	{
		base.OnEffectApplied(target, src);
		
		List<BaseCharacterInstance> charactersHit = GetCharactersWithinRadius(target);
		for(int i = 0; i < charactersHit.Count; i++)
		{
			// A null entry ends the whole method, so characters later in the list are not
			// affected.
			if(charactersHit[i] == null) {
				Debug.Log("Character slot is null");
				return;
			}
			
			if(healthChangeAmount > 0)
			{
				// The exact type is matched, so a subclass of HeroInstance or EnemyInstance is not
				// healed.
				if (charactersHit[i].GetType() == typeof(HeroInstance))
				{
					((HeroInstance)charactersHit[i]).Health += healthChangeAmount;
				} 
				else if(charactersHit[i].GetType() == typeof(EnemyInstance))
				{
					((EnemyInstance)charactersHit[i]).Health += healthChangeAmount;
				}
			} 
			else if(healthChangeAmount < 0) //If it's a damaging effect
			{
				// The characterType mask only restricts damage; healing ignores it.
				if((charactersHit[i].typeMask & characterType) == 0) continue; //No damage for restricted targets
				
				AttackEvent ae = CombatManager.CalculateDamage(
					new AttackEvent(src, -healthChangeAmount, damageType, playDamageAnim, isUnavoidable), 
					charactersHit[i], true);
				
				charactersHit[i].SendMessage("TakeDamage", ae, SendMessageOptions.DontRequireReceiver);
			}
			
			// One particle is spawned per character hit, but each is placed 90 units above the
			// target, not above that character.
			if (headEffectParticle != null)
			{
				GameObject temp = Instantiate(headEffectParticle) as GameObject;
				temp.transform.position = target.transform.position;
				temp.transform.position = new Vector3(temp.transform.position.x, 
				                                      temp.transform.position.y+90,
				                                      temp.transform.position.z - 10);
				temp.SetActive(true);
			}
		}
		if(charactersHit.Count == 0) {
			Debug.Log("no characters found");
		}
	}
	

	public override void OnEffectTick(GameObject target, GameObject src = null)
	{
		// Each tick repeats the full apply, including the radius search and particles.
		OnEffectApplied(target, src);
	}
}

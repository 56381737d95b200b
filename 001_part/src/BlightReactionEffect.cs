/*
 * Applies blight to a hero as damage, or to an enemy according to that enemy's blightReaction
 * setting. Damage is built as an AttackEvent carrying -healthChangeAmount (-1 with the default),
 * passed through CombatManager.CalculateDamage, and delivered by SendMessage. Because the message
 * does not require a receiver, a target with no TakeDamage handler raises no error.
 */
using UnityEngine;

public class BlightReactionEffect : Effect {

	public bool playDamageAnim;
	
	public GameObject blightSpawnerAnim;
	
	public int healthChangeAmount = 1;
	
	public override void OnEffectApplied(GameObject target, GameObject src = null)
	{		
		if(target.tag == "Hero")
		{
			//Apply blight to hero - reduce health
			target.SendMessage("TakeDamage", CombatManager.CalculateDamage(new AttackEvent(null, -healthChangeAmount, DamageType.Blight, playDamageAnim, false, false), target), SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			//Apply blight to tile
			EnemyInstance enemy = target.GetComponent<EnemyInstance>();
			// A target that is neither tagged Hero nor carries an EnemyInstance gets no effect.
			if(enemy != null)
			{
				switch(enemy.blightReaction)
				{
				case BlightReaction.Immune:
					//Do Nothing
					break;
				case BlightReaction.TakesDamage:
					target.SendMessage("TakeDamage", CombatManager.CalculateDamage(new AttackEvent(null, -healthChangeAmount, DamageType.Blight, playDamageAnim, false, false), target), SendMessageOptions.DontRequireReceiver);
					break;
				case BlightReaction.Corrupt:
					// Returning here also keeps a second application from spawning another
					// blightSpawnerAnim on an enemy that is already corrupted.
					if(enemy.isCorrupted) {
						return; //Already corrupted don't apply it again
					}
					
					target.SendMessage("BecomeCorrupted", SendMessageOptions.DontRequireReceiver);
						
					Instantiate(blightSpawnerAnim, target.transform.position, Quaternion.identity);
					break;
				case BlightReaction.Destroy:
					target.SendMessage("Die", DeathType.Blight, SendMessageOptions.DontRequireReceiver);
					break;
				}
			}
		}
	}
}

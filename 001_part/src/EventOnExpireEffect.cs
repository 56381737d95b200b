/*
 * An effect that acts only on expiration. It starts the configured event on the Map-tagged
 * object's handler, heals positive amounts directly, and sends negative amounts through
 * CalculateDamage and TakeDamage. A positive blightUnfreeze reactivates Blight.
 */
using UnityEngine;

public class EventOnExpireEffect : Effect {

	public EventData eventData;
	public int healthChangeAmount; //Negative number of damage to deal.
	public int blightUnfreeze;
	
	public override void OnEffectExpiration(GameObject target, GameObject src = null)
	{
		if (eventData != null) 
		{
			GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().eventHandler.StartEvent(eventData);
		}

		if(healthChangeAmount > 0)
		{
			target.GetComponent<BaseCharacterInstance>().health += healthChangeAmount;
		} 
		else if(healthChangeAmount < 0)
		{
			// The Hero-tagged object is the source and directDamage is false, so evasion and hero
			// crits can apply.
			AttackEvent ae = CombatManager.CalculateDamage(
				new AttackEvent(GameObject.FindGameObjectWithTag("Hero"), 
					healthChangeAmount*-1, DamageType.None), target);
			target.SendMessage("TakeDamage",ae,  SendMessageOptions.DontRequireReceiver);
		}
		if (blightUnfreeze > 0)
				{
			Blight.Active = true;	
				}
	}
}

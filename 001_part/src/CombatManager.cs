/*
 * Resolves one attack against a character. The overloads all lead to the three-argument method,
 * which mutates and returns the same AttackEvent, or null when the target is null. Non-direct
 * attacks with a source roll evasion and derive damage from source stats minus net defense. Other
 * attacks use the event's damage as given. The result is then scaled by the target's defence
 * modifiers, floored at 1 unless absorbed or immune, possibly doubled by a hero crit, and rounded
 * up.
 */
using UnityEngine;

public class CombatManager : MonoBehaviour {
	public static AttackEvent CalculateDamage(AttackEvent attackEvent, GameObject target) {
		// A target with no BaseCharacterInstance gives null here, so the call returns null.
		return CalculateDamage( attackEvent, target.GetComponent<BaseCharacterInstance>() );
	}

	public static AttackEvent CalculateDamage(AttackEvent attackEvent, BaseCharacterInstance target) {
		return CalculateDamage ( attackEvent, target, false );
	}

	public static AttackEvent CalculateDamage(AttackEvent attackEvent, BaseCharacterInstance target, bool directDamage) {
		// attackHit is reset before the null check, so even a null-target call clears it on the
		// event.
		attackEvent.attackHit = false;

		//null-target safety
		if(target == null) {
			return null;
		}

		float damage = 0;
		bool hasAbsorb = false;
		bool hasImmune = false;

		//AttackDamage calc.
		if(attackEvent.source != null && !directDamage) {
			BaseCharacterInstance sourceChar = attackEvent.source.GetComponent<BaseCharacterInstance>();

			//Evasion
			float evadeChance = Mathf.Clamp(10 + ( target.TotalWits - sourceChar.TotalWits)/2f, 3, 97);
			if((Random.Range(0f,100f)) <= evadeChance) {
				attackEvent.targetIsEvading = true;
				attackEvent.damage = 0;
				attackEvent.attackHit = false;
				return attackEvent;
			}
			
			attackEvent.attackHit = true;
			//Defense/Armor penetration
			int extraDefence = 0;
			extraDefence = target.defense - sourceChar.armorPiercingAmount;
			if(extraDefence < 0) {
				extraDefence = 0;
			}

			//Damage
			damage = ((sourceChar.TotalStrength / 2f) + sourceChar.GetDamage) - extraDefence;
		}else {
			// Direct or sourceless damage skips evasion, so attackHit stays false on this path.
			damage = attackEvent.damage; 
			
		}
		//Defence Modifications
		float DModifier = 0;
		float tempDModifier = 0;
		float DMod = 1f;

		var defenceModifiers = target.defenceModifiers.FindAll(dm => dm.damageType == attackEvent.damageType);
		// When no modifier matches the damage type, this freshly constructed default stands in for
		// the best one.
		DefenceModifier bestModifier = new DefenceModifier();
		if(defenceModifiers.Count > 0)
		{
			bestModifier = defenceModifiers[0];
			for(int j = 1; j < defenceModifiers.Count; j++)
			{
				// The lowest GetModifier value wins, since a lower value lowers DMod below.
				if(defenceModifiers[j].GetModifier() < bestModifier.GetModifier()) { bestModifier = defenceModifiers[j]; }
			}
		}

		if(bestModifier != null)
		{
			DModifier = bestModifier.GetModifier();
			if(bestModifier.defenceType == DefenceType.Absorb) { hasAbsorb = true; };
			if(bestModifier.defenceType == DefenceType.Immune) { hasImmune = true; };
		}

		var tempDefenceModifiers = target.tempDefenceModifiers.FindAll(dm => dm.damageType == attackEvent.damageType);
		DefenceModifier bestTempModifier = new DefenceModifier();
		if(tempDefenceModifiers.Count > 0)
		{
			bestTempModifier = tempDefenceModifiers[0];
			for(int j = 1; j < tempDefenceModifiers.Count; j++)
			{
				if(tempDefenceModifiers[j].GetModifier() < bestTempModifier.GetModifier()) { bestTempModifier = tempDefenceModifiers[j]; }
			}
		}

		if(bestTempModifier != null)
		{
			tempDModifier = bestTempModifier.GetModifier();
			if(bestTempModifier.defenceType == DefenceType.Absorb) { hasAbsorb = true; };
			if(bestTempModifier.defenceType == DefenceType.Immune) { hasImmune = true; };
		}
		// DMod becomes 1 plus the smaller of the permanent and temporary modifiers. Example: -0.5
		// and -0.25 give DMod 0.5, so damage 10 becomes 5.
		DMod += DModifier < tempDModifier || bestTempModifier == null ? 
			DModifier : tempDModifier;

		// Absorb takes precedence: an immune flag is set only when neither chosen modifier is
		// Absorb.
		if(hasImmune && !hasAbsorb) {
			attackEvent.targetIsImmune = true;
		}

		//Apply DMods to damage
		damage *= DMod;

		//Control to stop 0 damage attacks
		if(damage <= 0 && !hasAbsorb && !hasImmune) {
			damage = 1;
		}
		//Critical Calculation
		if(attackEvent.source != null && attackEvent.source.tag == "Hero" && attackEvent.randomizeDamage && 
		   !directDamage && damage > 0)
		{
			HeroInstance sourceHero = attackEvent.source.GetComponent<HeroInstance>();
			if((Random.Range(0f,100f)) <= sourceHero.baseCritical)
			{
				damage*=2;
				attackEvent.attackIsCritical = true;
			}
		}

		// Rounding is upward, so 4.2 becomes 5.
		attackEvent.damage = Mathf.CeilToInt(damage);
		return attackEvent;
	}
}

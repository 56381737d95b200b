/*
 * Disguises a character by ORing typeToNotAggro into its typeMask, on application and on each
 * tick. On expiry or removal it sends ResetTypeMask to the target instead of clearing those bits
 * itself. typeToAggro is not read anywhere in this class.
 */
using UnityEngine;

public class Disguise : Effect {
	
	[CharacterMask]
	public CharacterType typeToAggro;
	[CharacterMask]
	public CharacterType typeToNotAggro;
	
	public override void OnEffectApplied(GameObject target, GameObject src) {
		base.OnEffectApplied(target, src);
		
		BaseCharacterInstance character = target.GetComponent<BaseCharacterInstance>();
		// Bitwise OR, so every tick after the first leaves the mask unchanged.
		character.typeMask = character.typeMask | typeToNotAggro;
	}
	
	public override void OnEffectTick(GameObject target, GameObject src) {
		OnEffectApplied(target, src);
	}
	
	public override void OnEffectExpiration(GameObject target, GameObject src) {
		target.SendMessage("ResetTypeMask", SendMessageOptions.DontRequireReceiver);
	}
	
	public override void OnEffectRemoved(GameObject target, GameObject src) {
		target.SendMessage("ResetTypeMask", SendMessageOptions.DontRequireReceiver);
	}
}

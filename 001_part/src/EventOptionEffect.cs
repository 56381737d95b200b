/*
 * Base for effects used by event options; adds nothing to Effect.
 */
using UnityEngine;

public class EventOptionEffect : Effect {
	public override void OnEffectApplied (GameObject target, GameObject src = null)
	{
		base.OnEffectApplied (target, src);
	}
}

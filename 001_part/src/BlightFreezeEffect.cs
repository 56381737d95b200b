/*
 * Turns the global Blight state off when applied. Each tick runs the base apply with src, then
 * this override again, which repeats the base apply without src.
 */
using UnityEngine;

public class BlightFreezeEffect : Effect
{
    public override void OnEffectApplied(GameObject target, GameObject src = null)
    {
        base.OnEffectApplied(target, src);

        // Disable blight state for rest of level
        Blight.Active = false;
    }

    public override void OnEffectTick(GameObject target, GameObject src = null)
    {
        base.OnEffectApplied(target, src);

        OnEffectApplied(target);
    }
}

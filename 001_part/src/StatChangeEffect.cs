/*
 * Resets a hero's stat overrides when an Override-type effect ends. On expiry or removal, each
 * override whose change value is non-zero goes back to 0. Applying and ticking only call the base
 * and look up the hero, and ticks rerun the apply path.
 */
using UnityEngine;

public class StatChangeEffect : Effect
{
    public StatChangeType type;
    public int strengthChange;
    public int witsChange;
    public int fateChange;

    public override void OnEffectApplied(GameObject target, GameObject src = null)
    {
        base.OnEffectApplied(target, src);

        HeroInstance hero = target.GetComponent<HeroInstance>();

        if (hero == null)
            return;
    }

    public override void OnEffectTick(GameObject target, GameObject src)
    {
        OnEffectApplied(target, src);
    }

    public override void OnEffectExpiration(GameObject target, GameObject src)
    {
        if (type == StatChangeType.Override)
        {
            // Targets that are not heroes return early here.
            HeroInstance hero = target.GetComponent<HeroInstance>();

            // Enemies and tiles have no overrides to reset.
            if (hero == null)
                return;

            // Only the stats this effect changes are reset, so overrides on other stats are left
            // alone.
            if (this.strengthChange != 0)
                hero.strengthOverride = 0;
            if (this.witsChange != 0)
                hero.witsOverride = 0;
            if (this.fateChange != 0)
                hero.fateOverride = 0;
        }
    }

    public override void OnEffectRemoved(GameObject target, GameObject src)
    {
        // Removal is handled exactly like natural expiry.
        OnEffectExpiration(target, src);
    }
}

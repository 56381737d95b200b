/*
 * Adds a random scrap amount to a Hero-tagged target on apply and on every tick.
 */
using UnityEngine;

public class ScrapChangeEffect : Effect {

	public int scrapChangeMin;
	public int scrapChangeMax;
	public GameObject headEffectParticle;

	public override void OnEffectApplied(GameObject target, GameObject src = null)
	{
		base.OnEffectApplied(target, src);
		
		if(target.tag == "Hero")
		{
			HeroInstance hero = target.GetComponent<HeroInstance>();
			// The integer Random.Range excludes its maximum, so +1 makes scrapChangeMax reachable:
			// min 2 and max 5 give 2 to 5.
			hero.Scrap += Random.Range(scrapChangeMin, scrapChangeMax + 1);
		}
	}

	public override void OnEffectTick(GameObject target, GameObject src = null)
	{
		OnEffectApplied(target, null);
	}
}

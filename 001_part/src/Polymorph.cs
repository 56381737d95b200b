/*
 * Swaps a hero's animation to animPrefab's while the effect lasts and restores the default on
 * expiry or removal. Targets that are not heroes are left untouched.
 */
using UnityEngine;

public class Polymorph : Effect 
{
	public GameObject animPrefab;
	public CharacterType type;
	
	public override void OnEffectApplied(GameObject target, GameObject src)
	{
		base.OnEffectApplied(target, src);
		
		if(target.tag == "Hero")
		{
			HeroAnimationManager anim = target.GetComponent<HeroAnimationManager>();

			// Comparing by name avoids resetting an animation that is already applied.
			if (anim.HeroAnimationPrefab.name != animPrefab.name)
			{
				anim.SetPolymorphedAnimation(animPrefab.name);
			}
		}
	}

	public override void OnEffectTick (GameObject target, GameObject src)
	{
		base.OnEffectTick(target, src);

		if(target.tag == "Hero")
		{
			HeroAnimationManager anim = target.GetComponent<HeroAnimationManager>();
			
			// Each tick reapplies the polymorph if the hero's animation has changed since.
			if (anim.HeroAnimationPrefab.name != animPrefab.name)
			{
				anim.SetPolymorphedAnimation(animPrefab.name);
			}
		}
	}

	public override void OnEffectExpiration(GameObject target, GameObject src)
	{
		Debug.Log("Effect expiring");
		if(target.tag == "Hero")
		{
			// Expiry and removal both restore the default animation.
			target.GetComponent<HeroAnimationManager>().SetDefaultAnimation();
		}
	}

	public override void OnEffectRemoved(GameObject target, GameObject src)
	{
		Debug.Log("Effect being removed");
		if (target.tag == "Hero")
		{
			target.GetComponent<HeroAnimationManager>().SetDefaultAnimation();
		}
	}
}

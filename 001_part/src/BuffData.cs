/*
 * A ScriptableObject that describes a buff: it holds display data and a list of Effect objects,
 * and forwards each lifecycle call (applied, tick, expiration, removed) to every effect in list
 * order, passing the same target and source. Applying tries to spawn the particle effect. Ticking
 * spawns it only while this asset's initialized flag is false and spawnParticleOnlyOnce is unset.
 * Spawned particles are parented to the target so they follow it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffData : ScriptableObject {

	public string	refID;
 	public string	buffName;
	public string	buffSpriteName;
	public string	buffBackroundName;
	[HideInInspector]
	public int		bgOption;
	[Multiline]
	public string	description;
	public int 		duration = 0; //Tick duration
	public bool 	isPermanent;
	public bool		applyOnStrike;
	public bool 	initialized;
	public bool 	isHidden;
	public List<Effect>	effects;
	public GameObject particleEffect;
	public bool spawnParticleOnlyOnce;
	public bool reapplyEffectEveryTick = true;

	public void OnEffectApplied(GameObject target, GameObject src = null)
	{
		InstantiateParticleEffect(target);
		
		for(int i = 0; i < effects.Count; i++)
		{
			effects[i].OnEffectApplied(target, src);
		}
	}

	public void OnEffectTick(GameObject target, GameObject src = null)
	{
		// This reads the shared asset's own initialized field, not the per-target BuffInstance
		// flag, so the same check applies to every target using this buff.
		if(!initialized && !spawnParticleOnlyOnce)
		{
			InstantiateParticleEffect(target);
		}
		
		for(int i = 0; i < effects.Count; i++)
		{
			effects[i].OnEffectTick(target, src);
		}
	}

	public void OnEffectExpiration(GameObject target, GameObject src = null)
	{
		for(int i = 0; i < effects.Count; i++)
		{
			effects[i].OnEffectExpiration(target, src);
		}
	}

	public void OnEffectRemoved(GameObject target, GameObject src = null)
	{
		for(int i = 0; i < effects.Count; i++)
		{
			effects[i].OnEffectRemoved(target, src);
		}
	}

	public void InstantiateParticleEffect(GameObject target)
	{
		// With no prefab or target, the call returns without spawning anything, so buffs without
		// particles still run their effects.
		if(particleEffect == null || target == null)
		{
			return; //Do nothing if there's no particleEffect or target
		}
		
		GameObject temp = Instantiate(particleEffect) as GameObject;
		temp.transform.parent = target.transform;
		temp.transform.position = target.transform.position + new Vector3(0, 0, -10);
	}
}

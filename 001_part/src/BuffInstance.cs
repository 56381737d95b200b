/*
 * Holds the per-target runtime state of a buff: a reference to shared BuffData, a turn countdown
 * that Tick advances, and the tick source. The string form keeps only refID and turnsRemaining, so
 * deserialization looks up BuffData by refID and leaves source null and initialized false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class BuffInstance {

	public BuffData buffData;
	public int turnsRemaining;
	public bool initialized;
	
	[HideInInspector]
	public GameObject source;

	public BuffInstance() {}

	public BuffInstance(BuffData buffData, GameObject target, GameObject src) 
	{
		this.buffData = buffData;
		turnsRemaining = buffData.duration;
		source = src;
	}

	public void Tick(GameObject target)
	{
		if(initialized && buffData.isPermanent && !buffData.reapplyEffectEveryTick) { return; } //Prevent stuff from firing twice

		// The first tick fires effects unless applyOnStrike is set, and later ticks fire only when
		// reapplyEffectEveryTick is set. With applyOnStrike true and reapply false, Tick never
		// fires effects.
		if (initialized == false && buffData.applyOnStrike == false) {
			initialized = true;
			buffData.OnEffectTick(target, source);
		} else if (buffData.reapplyEffectEveryTick)
		{
		buffData.OnEffectTick(target, source);
		}
		
		if(buffData.isPermanent) { return; } //Buff hangs around
		
		// The countdown stops at zero and never goes negative, and permanent buffs returned above
		// never count down.
		if(turnsRemaining > 0)
		{
			turnsRemaining--;
		}
	}

	public string SerializeToString() {
		string acc = "{";
		
		acc += "refID : " + buffData.refID + ", ";
		acc += "turnsRemaining : " + turnsRemaining;
		
		acc += "}";
		
		return acc;
	}

	public static BuffInstance DeserializeFromString(string serializedBuff) 
	{
		BuffInstance newBuff = new BuffInstance();
		
		Dictionary<string, string> atts = JSONHelper.ConvertStringToDict(serializedBuff);
		// The dictionary indexer throws if either key is missing from the string.
		newBuff.buffData = ResourceCache.GetBuffData(atts["refID"]);
		newBuff.turnsRemaining = Convert.ToInt32(atts["turnsRemaining"]);
		
		return newBuff;
	}
}

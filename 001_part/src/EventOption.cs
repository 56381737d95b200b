/*
 * Serializable data for one event choice: its requirements, verb and stat test. It also holds a
 * blurb, an effect list and achievement codes for each of success and failure.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventOption {
	public List<EventOptionRequirements> requirements;
	public string verb;
	
	public EventOptionCheckStat statCheckType;
	/// <summary>
	/// The hero's fate roll plus stat must exceed this value to pass.
	/// </summary>
	public int statCheckValue;
	
	[Multiline]
	public string successResultBlurb;
	public List<EventOptionEffect> successResultEffects;
    public string successAchvCode;
    public string andSuccessAchvCode;
	
	[Multiline]
	public string failureResultBlurb;
	public List<EventOptionEffect> failureResultEffects;
    public string failureAchvCode;
    public string andFailureAchvCode;
}

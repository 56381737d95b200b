/*
 * Asset holding an event's name, texts, value, start sound and options; the handler reads the
 * first two options.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventData : ScriptableObject
{
	public string eventName;
	[Multiline]
	public string eventDatalogDescription;
	[Multiline]
	public string eventStartBlurb;
	public int eventValue = 100;
	public string eventStartAudioEvent = string.Empty;
	
	public List<EventOption> options;
}

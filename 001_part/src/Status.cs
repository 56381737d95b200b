using UnityEngine;
using System;

/// <summary>
/// Battle Status to be applied to a character.  For example:  Poison, Stunned, etc. (Could be a buff subclass for character...)
/// </summary>
public class Status : ScriptableObject
{
	public string refID;
	public string statusName;
	[Multiline]
	public string description;
	public int obitWeight = 0;
	public string obitAdjective;
	public string obitPhrase;
}

/// <summary>
/// Runtime wrapper around shared Status data; it holds a reference to the asset, so edits to
/// statusData change every instance.
/// </summary>
[System.Serializable]
public class StatusInstance
{
	public Status statusData;

	public StatusInstance(Status statusData)
	{
		this.statusData = statusData;
	}
}

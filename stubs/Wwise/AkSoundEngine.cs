// Stand-in for the Wwise sound engine: AkSoundEngine, a device with no sound that records what is posted, set and loaded.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sound engine's calls. Nothing is heard: every posted event, RTPC value and loaded bank is
/// recorded in the public lists for a reader (a test) to see.
/// </summary>
public static class AkSoundEngine
{
	public const int AK_DEFAULT_POOL_ID = -1;

	/// <summary>Every posted event with its game object, in order.</summary>
	public static readonly List<(string eventName, GameObject gameObject)> PostedEvents = new List<(string eventName, GameObject gameObject)>();

	/// <summary>The last value set for each RTPC name.</summary>
	public static readonly Dictionary<string, float> RTPCValues = new Dictionary<string, float>();

	/// <summary>Loaded bank names; a bank's id is its place in this list plus one.</summary>
	public static readonly List<string> LoadedBanks = new List<string>();

	/// <summary>
	/// Returns the playing id, which counts the posts from 1.
	/// </summary>
	public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID)
	{
		PostedEvents.Add((in_pszEventName, in_gameObjectID));
		return (uint)PostedEvents.Count;
	}

	public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value)
	{
		RTPCValues[in_pszRtpcName] = in_value;
		return AKRESULT.AK_Success;
	}

	/// <summary>
	/// Loads the bank once; loading it again gives the same id.
	/// </summary>
	public static AKRESULT LoadBank(string in_pszString, int in_memPoolId, out uint out_bankID)
	{
		if (!LoadedBanks.Contains(in_pszString))
		{
			LoadedBanks.Add(in_pszString);
		}
		out_bankID = (uint)(LoadedBanks.IndexOf(in_pszString) + 1);
		return AKRESULT.AK_Success;
	}
}

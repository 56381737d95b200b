using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene table: for each scene name the code loads, the few root objects the scene holds, with
/// their inspector fields pointing at assets in 001_part/Resources. Scenes with no script here open
/// empty. The tests open scenes through this same table.
/// </summary>
public static class Scenes
{
	static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
	{
	};

	/// <summary>Resets the engine and opens a scene by name.</summary>
	public static void Open(string name)
	{
		EngineHost.Reset();
		EngineHost.SceneBuilder = Build;
		EngineHost.LoadScene(name);
	}

	public static bool Build(string name)
	{
		Action build;
		if (!table.TryGetValue(name, out build))
			return false;
		build();
		return true;
	}

	/// <summary>Runs frames until no new scene loads for five seconds, or the seconds pass.</summary>
	public static void RunUntilSettled(float seconds)
	{
		float waited = 0f;
		while (waited < seconds)
		{
			int loads = EngineHost.LoadedScenes.Count;
			EngineHost.Run(5f);
			waited += 5f;
			if (EngineHost.LoadedScenes.Count == loads)
				break;
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picks the theme of each level depth of a run. Draws from SceneLoader.Rnd, so a given seed
/// gives the same theme.
/// </summary>
public class MapThemeSelector : ScriptableObject
{
	public List<MapThemeEntry> themes = new List<MapThemeEntry>();
	/// <summary>
	/// Special themes: one whose depths hold the level's depth is taken before the ordinary ones.
	/// The last one is the theme of a run's final level.
	/// </summary>
	public List<MapThemeEntry> uniqueThemes = new List<MapThemeEntry>();

	/// <summary>
	/// A random theme among the unique ones for this depth, else among the ordinary ones for this
	/// depth, else among all ordinary ones; null with none at all.
	/// </summary>
	public MapTheme GetTheme(int depth)
	{
		List<MapThemeEntry> candidates = uniqueThemes.FindAll(entry => entry.minDepth <= depth && depth <= entry.maxDepth);
		if (candidates.Count == 0)
		{
			candidates = themes.FindAll(entry => entry.minDepth <= depth && depth <= entry.maxDepth);
		}
		if (candidates.Count == 0)
		{
			candidates = themes;
		}
		if (candidates.Count == 0)
		{
			return null;
		}
		return candidates[SceneLoader.Rnd.Next(candidates.Count)].theme;
	}
}

// Stand-in for the achievements and stats service (game centre / store platform): SocialPlatformManager, which records reports instead of sending them.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports achievement progress and stats. There is no sign-in and no platform: every report is
/// kept, in order, in the static lists so they outlive the scene's object.
/// </summary>
public class SocialPlatformManager : MonoBehaviour
{
	public static readonly List<(string achievementId, float progress)> ReportedAchievements = new List<(string achievementId, float progress)>();
	public static readonly List<(string statId, int value)> ReportedStats = new List<(string statId, int value)>();

	public void ReportAchievement(float progress, string achievementId)
	{
		ReportedAchievements.Add((achievementId, progress));
	}

	public void ReportStat(int value, string statId)
	{
		ReportedStats.Add((statId, value));
	}
}

using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Points HOME at a fresh temporary folder, so saves go there and never to the real home folder.
/// </summary>
public static class TestHome
{
	/// <summary>Also sets back the statics the scenes share, as a new process starts with them.</summary>
	public static string Fresh()
	{
		UIRootManager.CoverUIOpen = false;
		SceneLoader.BlockKeyboardInput = false;
		string home = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(home);
		Directory.CreateDirectory(Path.Combine(home, ".config"));
		Directory.CreateDirectory(Path.Combine(home, "Documents"));
		System.Environment.SetEnvironmentVariable("HOME", home);
		System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
		return home;
	}

	/// <summary>
	/// A first run's home: both save folders, no boot save yet, and no mission carried over from an
	/// earlier test. Returns the Personal save folder.
	/// </summary>
	public static string FirstRun()
	{
		Fresh();
		SaveFolder(System.Environment.SpecialFolder.ApplicationData);
		MissionSelectorManager.currentMissionInfo = new MissionInfo();
		return SaveFolder(System.Environment.SpecialFolder.Personal);
	}

	/// <summary>
	/// A first run's home past the tutorial: a boot save naming the mission. Returns the Personal
	/// save folder.
	/// </summary>
	public static string PastTutorial(string missionIndex = "")
	{
		string saves = FirstRun();
		BootSaveData save = new BootSaveData();
		save.finishedTutorial = 1;
		save.finishedTutorialMap = 1;
		save.currentMissionIndex = missionIndex;
		save.Save();
		return saves;
	}

	public static string SaveFolder(System.Environment.SpecialFolder folder)
	{
		string path = System.Environment.GetFolderPath(folder) + "/Shattered Planet";
		Directory.CreateDirectory(path);
		return path;
	}
}

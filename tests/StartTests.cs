/*
 * Opens the boot, load-screen and hub load-screen scenes over fresh homes and runs frames until
 * each has moved on. The boot tests check the logos, the screen width, the boot save and the title
 * screen, and whether a second boot leaves the resolution, prefs and boot save as they were. The
 * load-screen tests choose the next scene from the boot save's tutorial flag, and the hub load
 * screen places the inventor before loading the hub.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 and 2: the boot scene and the load screens, opened through the example's scene table.</summary>
public class StartTests
{
	[Fact]
	public void FirstBootWritesTheBootSaveSwapsTheLogosAndLoadsTheTitle()
	{
		TestHome.Fresh();
		AudioManager.instance = null;
		Scenes.Open("boot");
		GameObject firstLogo = GameObject.Find("GalroRel");

		// After three seconds the first logo is switched off and the second is present; the boot
		// save then records 1 for firstTimeRunning.
		EngineHost.Run(3f);
		Assert.False(firstLogo.activeSelf);
		Assert.NotNull(GameObject.Find("FenlenoLogo"));
		Assert.Equal(1920, Screen.width);
		BootSaveData save = new BootSaveData();
		save.Load();
		Assert.Equal(1, save.firstTimeRunning);
		Assert.True(Directory.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Shattered Planet"));

		// Three more seconds lead from the logos to the title screen, and the log shows that no
		// saved data was found.
		EngineHost.Run(3f);
		Assert.Contains("no data found. Loading default variables", EngineHost.Log);
		// The audio object was switched on (its AudioManager woke) before the title replaced the scene.
		Assert.NotNull((object)AudioManager.instance);
		Assert.Equal("titlescreen", Application.loadedLevelName);
		Assert.Equal(0, EngineHost.ErrorCount);
	}

	[Fact]
	public void SecondBootKeepsTheResolutionAndTheBootSave()
	{
		// The game's saves are there without a boot save: the first boot keeps the settings beside them.
		TestHome.Fresh();
		// An empty data log save in the Personal folder, with no boot save beside it, makes the
		// first boot take its settings path for existing saves.
		File.WriteAllText(Path.Combine(TestHome.SaveFolder(System.Environment.SpecialFolder.Personal), DataLogManager.SaveFileName), "");
		EngineHost.Reset();
		PlayerPrefs.SetInt("leaderboard_distance", 4);
		PlayerPrefs.Save();
		Scenes.Open("boot");
		Scenes.RunUntilSettled(10f);
		string bootSave = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "/Shattered Planet/BootSave.sav";
		// The boot save's text is read after the first boot so the second boot can be shown to
		// leave it unchanged.
		string written = File.ReadAllText(bootSave);

		Scenes.Open("boot");
		Scenes.RunUntilSettled(10f);

		// The screen is 1280 wide here, rather than the 1920 of a boot with no saves, and the
		// leaderboard pref survives both boots.
		Assert.Equal(1280, Screen.width);
		Assert.Equal(4, PlayerPrefs.GetInt("leaderboard_distance"));
		Assert.Equal(written, File.ReadAllText(bootSave));
		Assert.Equal("titlescreen", Application.loadedLevelName);
	}

	[Fact]
	public void LoadScreenSendsANewPlayerToTheTutorialAndOthersToTheLevel()
	{
		TestHome.Fresh();
		Scenes.Open("loadscreen");
		EngineHost.Run(1f);
		Assert.Equal("tutoriallevel", Application.loadedLevelName);

		// The ApplicationData save folder is created before Save, so the boot save has a folder to
		// be written into.
		TestHome.SaveFolder(System.Environment.SpecialFolder.ApplicationData);
		BootSaveData save = new BootSaveData();
		save.finishedTutorialMap = 1;
		save.Save();
		Scenes.Open("loadscreen");
		EngineHost.Run(1f);
		Assert.Equal("level", Application.loadedLevelName);
	}

	[Fact]
	public void HubLoadScreenPlacesTheInventorAndLoadsTheHub()
	{
		TestHome.Fresh();
		TestHome.SaveFolder(System.Environment.SpecialFolder.ApplicationData);
		BootSaveData save = new BootSaveData();
		save.finishedTutorialMap = 1;
		save.Save();
		Scenes.Open("hubloadscreen");
		Transform parent = GameObject.Find("InventorParent").transform;

		// A single Step places exactly one inventor at the parent's local origin, before the hub
		// is loaded a second later.
		EngineHost.Step();
		Assert.Equal(1, parent.childCount);
		Assert.Equal(Vector3.zero, parent.GetChild(0).localPosition);

		EngineHost.Run(1f);
		Assert.Equal("hubscene", Application.loadedLevelName);
	}
}

/*
 * Drives the settings window, the credits scene and the sound as a player would, through key
 * presses, clicks and frames on opened scenes. BootedHome prepares a home past the tutorial and
 * clears the static records of the audio manager, the sound engine and the analytics reporter, so
 * each test reads only its own events. The helpers press a key for a single frame, find UI objects
 * under the tagged UI root, list the names of posted sound events, and fail with the logged error
 * lines attached. Several tests open a second scene afterwards to check that settings, saves and
 * prefs carry across scene loads.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 23, 24 and 27: the settings window, the credits and the sound, played as a player does.</summary>
public class SettingsCreditsSoundTests
{
	const string Window = "Camera/Anchor (Center)/Settings Panel/Settings Window";

	/// <summary>
	/// A fresh home with the save folders and a boot save past the tutorial, the statics the scenes
	/// share set back (TestHome) and the sound and analytics records cleared; returns the Personal save folder.
	/// </summary>
	static string BootedHome()
	{
		string saves = TestHome.PastTutorial();
		// The static audio instance is cleared so the opened scene's audio manager takes the place
		// afresh instead of finding one from an earlier test.
		AudioManager.instance = null;
		AkSoundEngine.PostedEvents.Clear();
		AkSoundEngine.RTPCValues.Clear();
		FlurryReporter.LoggedEvents.Clear();
		return saves;
	}

	static void Press(KeyCode key)
	{
		// The key is held down for exactly one Step and then released, so the game sees a single
		// press rather than a key held across frames.
		EngineHost.PressKey(key);
		EngineHost.Step();
		EngineHost.ReleaseKey(key);
	}

	static GameObject UI(string path)
	{
		return GameObject.FindGameObjectWithTag("UIRoot").transform.Find(path).gameObject;
	}

	static void NoErrors()
	{
		// When the count is not zero, the failure message lists every logged line that begins with
		// "[error]", one per line.
		Assert.True(EngineHost.ErrorCount == 0, string.Join("\n", EngineHost.Log.FindAll(line => line.StartsWith("[error]"))));
	}

	static List<string> Posted()
	{
		return AkSoundEngine.PostedEvents.ConvertAll(e => e.eventName);
	}

	[Fact]
	public void SettingsChangeTheSoundLanguageAndScreenAndTheSoundIsKept()
	{
		BootedHome();
		Scenes.Open("level");
		EngineHost.Run(1f);

		// Escape followed by an extra Step opens the settings window; the music slider then starts
		// at 0.5.
		Press(KeyCode.Escape);
		EngineHost.Step();
		Assert.True(UI(Window).activeSelf);
		UISlider music = UI(Window + "/Music Slider").GetComponent<UISlider>();
		Assert.Equal(0.5f, music.sliderValue);

		// Events are cleared here so the exact sequence asserted below holds only what the slider
		// and checkbox changes post.
		AkSoundEngine.PostedEvents.Clear();
		music.sliderValue = 0.25f;
		UI(Window + "/SFX Slider").GetComponent<UISlider>().sliderValue = 0f;
		// Slider values from 0 to 1 reach the sound engine as values from 0 to 100: 0.25 becomes
		// 25, and 0 stays 0.
		Assert.Equal(25f, AkSoundEngine.RTPCValues["MusicVolume"]);
		Assert.Equal(0f, AkSoundEngine.RTPCValues["SFXVolume"]);
		EngineHost.Click(UI(Window + "/Music Checkbox"));
		// The SFX slider at 0 gives Mute_SFX, the music checkbox gives Mute_Music, and the click
		// itself gives the button beep, in that order.
		Assert.Equal(new[] { "Mute_SFX", "Mute_Music", "Play_Beep2" }, Posted());
		// The music stays off while its volume is above 0, also when the window is shown again.
		EngineHost.Step();
		// The two presses close the window and open it again, and the music must stay muted even
		// though its volume is still 25.
		Press(KeyCode.Escape);
		Press(KeyCode.Escape);
		Assert.True(UI(Window).activeSelf);
		Assert.False(AudioManager.MusicOn);
		Assert.DoesNotContain("UnMute_Music", Posted());

		Assert.Equal("Music", UI(Window + "/Music Label").GetComponent<UILabel>().text);
		UI(Window + "/Language").GetComponent<UIPopupList>().selection = "French";
		Assert.Equal("Musique", UI(Window + "/Music Label").GetComponent<UILabel>().text);
		UI(Window + "/Resolution").GetComponent<UIPopupList>().selection = "1024 x 768";
		EngineHost.Click(UI(Window + "/Windowed Checkbox"));
		EngineHost.Run(1f);
		// After the chosen resolution and the windowed checkbox, the screen is 1024 wide and in
		// full screen, and the inventory panel is scaled to 0.85 for that width.
		Assert.Equal(1024, Screen.width);
		Assert.True(Screen.fullScreen);
		Assert.Equal(0.85f, UI("Camera/Anchor (Bottom)/Inventory Panel").transform.localScale.x);

		Press(KeyCode.Escape);
		Assert.False(UI(Window).activeSelf);
		NoErrors();

		// The next scene finds the volumes and the language where the player left them.
		EngineHost.LoadScene("titlescreen");
		Scenes.Open("level");
		EngineHost.Run(1f);
		Assert.Equal(25f, AkSoundEngine.RTPCValues["MusicVolume"]);
		Assert.False(AudioManager.MusicOn);
		Assert.False(AudioManager.SFXOn);
		Assert.Equal("French", Localization.instance.currentLanguage);
		NoErrors();
	}

	[Fact]
	public void SettingsAskBeforeQuittingOrAbandoningAndDeleteTheSaves()
	{
		string saves = BootedHome();
		Scenes.Open("level");
		EngineHost.Run(1f);
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		GameObject question = UI("Camera/Anchor (Center)/Question Panel");

		// The Exit button closes the settings window and asks the question; the Yes answer logs
		// "[quit]".
		EngineHost.Click(UI("Camera/Anchor (Top Right)/Options Panel/Settings Button"));
		EngineHost.Click(UI(Window + "/Buttons/Exit Button"));
		Assert.False(UI(Window).activeSelf);
		Assert.Equal("Quit the game?", question.GetComponentInChildren<UILabel>().text);
		EngineHost.Click(question.transform.Find("Yes").gameObject);
		Assert.Contains("[quit]", EngineHost.Log);

		EngineHost.Click(UI("Camera/Anchor (Top Right)/Options Panel/Settings Button"));
		EngineHost.Click(UI(Window + "/Buttons/Abandon Button"));
		Assert.Equal("Abandon this run?", question.GetComponentInChildren<UILabel>().text);
		// Answering No to the abandon question leaves the hero alive.
		EngineHost.Click(question.transform.Find("No").gameObject);
		Assert.False(hero.isDead);

		// The prefs key is set first so that its removal proves the reset cleared the prefs as
		// well as the save files.
		PlayerPrefs.SetInt("leaderboard_distance", 4);
		EngineHost.Click(UI("Camera/Anchor (Top Right)/Options Panel/Settings Button"));
		EngineHost.Click(UI(Window + "/Buttons/Delete Save Button"));
		EngineHost.Click(UI(Window + "/Reset Question/Yes"));
		Assert.Empty(Directory.GetFiles(saves));
		Assert.False(PlayerPrefs.HasKey("leaderboard_distance"));
		// The load screen appears in LoadedScenes only after one more Step, so the scene change
		// happens on the following frame rather than inside the click.
		EngineHost.Step();
		Assert.Contains("loadscreen", EngineHost.LoadedScenes);
		NoErrors();

		Scenes.Open("level");
		EngineHost.Run(1f);
		hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		question = UI("Camera/Anchor (Center)/Question Panel");
		EngineHost.Click(UI("Camera/Anchor (Top Right)/Options Panel/Settings Button"));
		EngineHost.Click(UI(Window + "/Buttons/Abandon Button"));
		// Answering Yes to the same abandon question kills the hero and posts the normal death
		// sound.
		EngineHost.Click(question.transform.Find("Yes").gameObject);
		Assert.True(hero.isDead);
		Assert.Contains("Play_DeathNormal", Posted());
		NoErrors();

		// With the save folder gone the reset still clears the prefs and reloads.
		Scenes.Open("level");
		EngineHost.Run(1f);
		// The whole save folder is removed before the reset, so the test covers the case where
		// there are no saves to delete.
		Directory.Delete(saves, true);
		PlayerPrefs.SetInt("leaderboard_distance", 4);
		EngineHost.Click(UI("Camera/Anchor (Top Right)/Options Panel/Settings Button"));
		EngineHost.Click(UI(Window + "/Buttons/Delete Save Button"));
		EngineHost.Click(UI(Window + "/Reset Question/Yes"));
		Assert.False(PlayerPrefs.HasKey("leaderboard_distance"));
		EngineHost.Step();
		Assert.Contains("loadscreen", EngineHost.LoadedScenes);
		NoErrors();
	}

	[Fact]
	public void CreditsScrollReportTheSavedProgressAndGoBackToTheTitleOrTheHub()
	{
		string saves = BootedHome();
		// The global data file carries scrap 120 and the data log carries crystal 45; both are
		// written through StringCipher before the credits scene opens.
		File.WriteAllText(Path.Combine(saves, SceneLoader.globalDataFileName), StringCipher.Encrypt("{heroName : Ada, scrap : 120}", "elephant"));
		File.WriteAllText(Path.Combine(saves, DataLogManager.SaveFileName), StringCipher.Encrypt("{crystal : 45}", "elephant"));
		Scenes.Open("credits");
		Transform panel = GameObject.Find("CreditsScreen(Clone)").transform.Find("Window/Scroll Panel");
		EngineHost.Run(2f);

		// After two seconds the scroll panel must have moved above 150 on y, so the credits scroll
		// on their own.
		Assert.True(panel.localPosition.y > 150f);
		// Exactly one analytics event is expected, carrying the saved scrap and crystal counts as
		// text: "120" and "45".
		var report = Assert.Single(FlurryReporter.LoggedEvents);
		Assert.Equal("Credits Viewed", report.eventName);
		Assert.Equal("120", report.parameters["Scrap"]);
		Assert.Equal("45", report.parameters["Crystals"]);
		Press(KeyCode.Escape);
		EngineHost.Run(1f);
		Assert.Equal("titlescreen", Application.loadedLevelName);
		// Without the finished-game pref, the credits play no music of their own and Escape leads
		// back to the title screen.
		Assert.DoesNotContain("Play_MusicCredits", Posted());
		NoErrors();

		// After the last level the credits have their own music and lead back to the hub.
		PlayerPrefs.SetInt("JustFinishedGame", 1);
		PlayerPrefs.Save();
		Scenes.Open("credits");
		EngineHost.Run(1f);
		Assert.Contains("Play_MusicCredits", Posted());
		EngineHost.Click(GameObject.Find("CreditsScreen(Clone)").transform.Find("Window/Back Button").gameObject);
		Assert.Contains("Stop_MusicCredits", Posted());
		NoErrors();
		// The hub is loaded only after the credits music has been stopped, within one second of
		// frames.
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Contains("hubscene"), 1f));
	}

	[Fact]
	public void MusicFollowsTheThemeAndTheFightAndEffectsAndButtonsAreHeard()
	{
		BootedHome();
		Scenes.Open("level");
		EngineHost.Run(1f);
		GameObject audio = AudioManager.instance.gameObject;
		// Posted events are matched as pairs of event name and game object, so the ambient and
		// explore music must be posted on the audio manager's own object.
		Assert.Contains(("Play_AmbientGrass", audio), AkSoundEngine.PostedEvents);
		Assert.Contains(("Play_MusicGrassExplore", audio), AkSoundEngine.PostedEvents);
		// 50 is the default slider value of 0.5 scaled to the sound engine's 0 to 100 range.
		Assert.Equal(50f, AkSoundEngine.RTPCValues["MusicVolume"]);
		// The effects are on, so the sound engine is never told to mute them.
		Assert.True(AudioManager.SFXOn);
		Assert.DoesNotContain("Mute_SFX", Posted());

		// The player clicks the nearest enemy until one is dead and none is alert: the hero walks up and fights.
		MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		HeroInstance hero = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>();
		InputHandler input = hero.transform.Find("Map Camera").GetComponent<InputHandler>();
		List<EnemyInstance> enemies = new List<EnemyInstance>(map.enemyHandler.enemies);
		// The loop runs for at most 60 turns and stops once at least one enemy is gone and no
		// remaining enemy is alert. The e != null test relies on Unity treating destroyed objects
		// as null.
		for (int turn = 0; turn < 60 && (enemies.TrueForAll(e => e != null) || enemies.Exists(e => e != null && e.aiState == EnemyAIState.Alert)); turn++)
		{
			MapCoordinate at = hero.GetComponent<LocatableObject>().location;
			// Each turn targets the living enemy with the fewest axis steps from the hero's
			// current tile.
			EnemyInstance enemy = enemies.Where(e => e != null).OrderBy(e => MapCoordinate.CalculateManhattanDistanceBetweenCoordinates(e.GetComponent<LocatableObject>().location, at)).First();
			input.OnMapClicked(enemy.GetComponent<LocatableObject>().location);
			EngineHost.Run(1.5f);
		}

		List<string> posted = Posted();
		int combat = posted.IndexOf("Play_MusicGrassCombat");
		// If the combat music never played, IndexOf returns -1 and GetRange throws, which fails
		// the test. Otherwise the three events around it must be the stinger, the combat music and
		// the stop of the explore music, in that order.
		Assert.Equal(new[] { "Play_StingerAck", "Play_MusicGrassCombat", "Stop_MusicGrassExplore" }, posted.GetRange(combat - 1, 3));
		// The hero's swing: the weapon's sound (the sword's, as the pipe names none), then the voice.
		int swing = posted.IndexOf("Play_HeroMAttack");
		Assert.Equal("Play_Sword", posted[swing - 1]);
		// The last stop of the combat music must come after the fight began and be followed at
		// once by the explore music restarting.
		int calm = posted.LastIndexOf("Stop_MusicGrassCombat");
		Assert.True(calm > combat);
		Assert.Equal("Play_MusicGrassExplore", posted[calm + 1]);
		Assert.All(AkSoundEngine.PostedEvents, e => Assert.False(string.IsNullOrEmpty(e.eventName)));

		EngineHost.Click(UI("Camera/Anchor (Top Right)/Options Panel/Settings Button"));
		// The last posted event must be the beep from the settings button, posted on the audio
		// manager's object.
		Assert.Equal(("Play_Beep2", audio), AkSoundEngine.PostedEvents[AkSoundEngine.PostedEvents.Count - 1]);
		NoErrors();
	}
}

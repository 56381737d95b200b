/*
 * Runs the credits screen. Start plays the position tween, plays credits music after a finished
 * game, and logs an analytics event with stats read from saved files. Update then auto-scrolls the
 * credits panel until it passes a set height. Escape starts the reverse tween and marks the screen
 * ready, after which ShowTitleScreen loads the title screen, or the hub scene after a finished
 * game. LoadFromFile reads a file from a folder under the user's Documents folder and decrypts it
 * by default.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CreditsScreenManager : MonoBehaviour
{
	public TweenPosition posTween;

	public UIDraggablePanel dragPanel;

	private bool readyForTitle;

	private bool stopAutoScroll;

	private void Start()
	{
		// A nonzero JustFinishedGame preference means the credits follow the game's end; it
		// decides both the music and the scene returned to.
		if (PlayerPrefs.GetInt("JustFinishedGame") != 0)
		{
			AudioManager.TriggerEvent("Play_MusicCredits", AudioManager.instance.gameObject);
		}
		posTween.Play(true);
		// A fresh HeroInstance only holds the values for the event; it is not the live hero.
		HeroInstance heroInstance = new HeroInstance();
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		// The global data file is read before its existence check. LoadFromFile returns null when
		// the file is absent, and the parse is then skipped.
		string encryptedString = LoadFromFile(SceneLoader.globalDataFileName);
		if (File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Shattered Planet/" + SceneLoader.globalDataFileName))
		{
			Dictionary<string, string> dictionary2 = JSONHelper.ConvertStringToDict(encryptedString);
			// Only keys present in the saved dictionary override the defaults.
			if (dictionary2.ContainsKey("scrap"))
			{
				heroInstance.scrap = System.Convert.ToInt32(dictionary2["scrap"]);
			}
			if (dictionary2.ContainsKey("level"))
			{
				heroInstance.level = System.Convert.ToInt32(dictionary2["level"]);
			}
		}
		if (File.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Shattered Planet/" + DataLogManager.SaveFileName))
		{
			encryptedString = LoadFromFile(DataLogManager.SaveFileName);
			Dictionary<string, string> dictionary3 = JSONHelper.ConvertStringToDict(encryptedString);
			if (dictionary3.ContainsKey("crystal"))
			{
				heroInstance.crystal = System.Convert.ToInt32(dictionary3["crystal"]);
			}
		}
		dictionary.Add("Scrap", heroInstance.scrap.ToString());
		dictionary.Add("Crystals", heroInstance.Crystal.ToString());
		dictionary.Add("Hero Level", heroInstance.level.ToString());
		dictionary.Add("Highest Distance Achieved", PlayerPrefs.GetInt("leaderboard_distance").ToString());
		dictionary.Add("GlobalVarsVersion", SceneLoader.version.ToString());
		FlurryReporter.LogEvent("Credits Viewed", dictionary, false);
	}

	private void Update()
	{
		if (!stopAutoScroll)
		{
			// Scrolls 100 units per second whatever the frame rate; auto-scroll stops for good
			// once the panel's local y passes 3326.
			float num = 100f * Time.deltaTime;
			dragPanel.MoveRelative(new Vector3(0f, num, 0f));
			if (dragPanel.gameObject.transform.localPosition.y > 3326f)
			{
				StopAutoScroll();
			}
		}
	}

	private void LateUpdate()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			BackButton();
		}
	}

	private void StopAutoScroll()
	{
		stopAutoScroll = true;
	}

	private void BackButton()
	{
		posTween.Play(false);
		// ShowTitleScreen acts only after this flag is set, so it does nothing before the back
		// action.
		readyForTitle = true;
		if (PlayerPrefs.GetInt("JustFinishedGame") != 0)
		{
			AudioManager.TriggerEvent("Stop_MusicCredits", AudioManager.instance.gameObject);
		}
	}

	private void ShowTitleScreen()
	{
		if (PlayerPrefs.GetInt("JustFinishedGame") == 0)
		{
			if (readyForTitle)
			{
				Application.LoadLevel("titlescreen");
			}
		}
		else if (readyForTitle)
		{
			Application.LoadLevel("hubscene");
		}
	}

	public string LoadFromFile(string path)
	{
		// Defaults to decrypting the file contents.
		return LoadFromFile(path, true);
	}

	public string LoadFromFile(string path, bool encrypted)
	{
		// Returns null when the file does not exist; otherwise returns the whole text, decrypted
		// with StringCipher when encrypted is true.
		string text = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Shattered Planet/" + path;
		Debug.Log(text);
		if (File.Exists(text))
		{
			StreamReader streamReader = new StreamReader(text);
			string text2 = streamReader.ReadToEnd();
			streamReader.Close();
			if (encrypted)
			{
				return StringCipher.Decrypt(text2, "elephant");
			}
			Debug.Log("Unencrypted string loaded");
			return text2;
		}
		return null;
	}
}

/*
 * Runs the settings panel. ShowWindow opens it and syncs the windowed checkbox, the language and
 * resolution popups and the volume sliders with the current screen, language and audio state. It
 * sets the shared UIRootManager.CoverUIOpen flag, which CloseWindow clears. The other handlers
 * toggle audio, push notifications, windowed mode, language and resolution, and keep some choices
 * in PlayerPrefs. The titleScreen flag decides whether the in-game UIRoot and Hero objects are
 * looked up. Exit and abandon close the window first, then ask a question whose answer comes back
 * to OnExitChoice or OnAbandonConfirm by method name.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class SettingsPanelHandler : MonoBehaviour
{
	public GameObject settingsWindow;
	public GameObject socialPlatformWindow;

	public UISprite backgroundSprite;
	public UISlider musicSlider;
	public UISlider sfxSlider;
	public GameObject musicCheckbox;
	public GameObject sfxCheckbox;
	public GameObject pushCheckbox;
	public GameObject windowedCheckbox;
	public UIPopupList languagePopupMenu;
	public UIPopupList resolutionPopupMenu;
	public GameObject abandonButton;
	public GameObject[] languageButtons;
	public GameObject[] socialPlatformButtons;
	public GameObject signOutButton;
	public GameObject googlePlusButton;
	public bool titleScreen;
	public GameObject bottomButtonParent;
	public GameObject buttonParent;
	public GameObject questionPanel;

	/// <summary>
	/// Holds Screen.fullScreen as read in ShowWindow and is passed as the full-screen argument of
	/// Screen.SetResolution, so the windowed checkbox always shows its inverse.
	/// </summary>
	private bool windowed;
	/// <summary>
	/// Set when the window opens; LateUpdate ignores Escape for 0.25 s after this time.
	/// </summary>
	public float openTime;
	private bool isCheckingLogin;

	private void CloseWindow()
	{
		// Clearing the shared flag lets ShowWindow open this or another cover UI again; outside
		// the title screen the inventory panel hidden by ShowWindow is shown again.
		UIRootManager.CoverUIOpen = false;
		if (!titleScreen)
		{
			GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().inventoryPanel.SetActive(true);
		}
		settingsWindow.SetActive(false);
		if (buttonParent)
		{
			buttonParent.SetActive(true);
		}
	}

	private void LateUpdate()
	{
		// Escape closes the window only while it is active, at least 0.25 s after opening, and
		// while SceneLoader.BlockKeyboardInput is false.
		if (settingsWindow.activeSelf && Time.time - openTime > 0.25f && !SceneLoader.BlockKeyboardInput && Input.GetKeyDown(KeyCode.Escape))
		{
			CloseWindow();
		}
	}

	private void ExitShatteredPlanet()
	{
		CloseWindow();
		if (!titleScreen)
		{
			// On the title screen the game quits at once; in game the question's answer arrives
			// later in OnExitChoice, named here as a string.
			GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowQuestion(base.gameObject, "OnExitChoice", "question_exit");
		}
		else
		{
			Application.Quit();
		}
	}

	private void OnExitChoice(bool isYes)
	{
		if (isYes)
		{
			Application.Quit();
		}
	}

	private void ShowWindow()
	{
		// Uses the same "W x H" format that ChangeResolution parses; a missing size such as "1366
		// x 768" goes to the front of the list so the popup can select it.
		string currentResolution = Screen.width + " x " + Screen.height;
		if (!resolutionPopupMenu.items.Contains(currentResolution))
		{
			resolutionPopupMenu.items.Insert(0, currentResolution);
		}
		questionPanel.SetActive(false);
		// Runs after the list update and the question-panel hide, so those two steps happen even
		// when another cover UI blocks the window.
		if (UIRootManager.CoverUIOpen)
		{
			return;
		}
		openTime = Time.time;
		windowed = Screen.fullScreen;
		windowedCheckbox.SendMessage("SetCheckbox", !windowed, SendMessageOptions.DontRequireReceiver);
		UIRootManager.CoverUIOpen = true;
		UpdateLanguageMenuState();
		UpdateResolutionMenuState();
		settingsWindow.SetActive(true);
		if (!titleScreen)
		{
			GameObject.FindGameObjectWithTag("UIRoot").SendMessage("CloseNonEssentialUI", SendMessageOptions.DontRequireReceiver);
			GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().inventoryPanel.SetActive(false);
			// The abandon button and the taller background appear only away from the hub map;
			// CloseWindow does not undo either.
			if (!GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().HUBMap)
			{
				abandonButton.SetActive(true);
				backgroundSprite.transform.localScale = new Vector3(400f, 600f, 1f);
			}
		}
		// Re-laid out after the abandon button may have been activated, so the grid includes it.
		bottomButtonParent.GetComponent<UIGrid>().Reposition();
		UpdateSoundSliders();
		if (buttonParent)
		{
			buttonParent.SetActive(false);
		}
	}

	private void ResetData()
	{
		Debug.Log("RESETTING ALL THE DATA AND STUFF");
		questionPanel.SetActive(false);
		UIRootManager.CoverUIOpen = false;
		// Deletes every file in the save folder, then all PlayerPrefs, then reloads from the load
		// screen; a missing folder has no files to delete.
		string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Shattered Planet";
		string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
		foreach (string path in files)
		{
			File.Delete(path);
		}
		Debug.Log("Loading new level");
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		Application.LoadLevel("loadscreen");
	}

	private void OnResetButtonClicked()
	{
		Debug.Log("CLICKED");
		questionPanel.SetActive(true);
	}

	private void OnCancelReset()
	{
		questionPanel.SetActive(false);
	}

	private void ToggleMusic()
	{
		AudioManager.MusicOn = !AudioManager.MusicOn;
		musicCheckbox.SendMessage("SetCheckbox", AudioManager.MusicOn, SendMessageOptions.DontRequireReceiver);
	}

	private void ToggleSFX()
	{
		AudioManager.SFXOn = !AudioManager.SFXOn;
		sfxCheckbox.SendMessage("SetCheckbox", AudioManager.SFXOn, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Only a stored 1 counts as enabled; a missing key reads as 0, so the first toggle turns
	/// notifications on.
	/// </summary>
	private void TogglePushNotifs()
	{
		bool pushEnabled = false;
		if (PlayerPrefs.GetInt("CanShowPushNotification") == 1)
		{
			pushEnabled = true;
		}
		pushEnabled = !pushEnabled;
		if (pushEnabled)
		{
			PlayerPrefs.SetInt("CanShowPushNotification", 1);
			Debug.Log("ON");
		}
		else
		{
			PlayerPrefs.SetInt("CanShowPushNotification", 0);
			Debug.Log("OFF");
		}
		pushCheckbox.SendMessage("SetCheckbox", pushEnabled, SendMessageOptions.DontRequireReceiver);
	}

	private void ToggleWindowedMode()
	{
		windowed = !windowed;
		windowedCheckbox.SendMessage("SetCheckbox", !windowed, SendMessageOptions.DontRequireReceiver);
		// Reapplies the size shown in the popup label so the new full-screen value takes effect.
		ChangeResolution(resolutionPopupMenu.textLabel.text);
	}

	private void ChangeLanguage(string language)
	{
		Localization.instance.currentLanguage = language;
		UpdateLanguageButtonsState();
		if (!titleScreen)
		{
			DataLogManager.SetupDataLog();
			DataLogUI.languageChanged = true;
		}
		IAPShopHandler.languageChanged = true;
		if (!titleScreen)
		{
			GameObject.FindGameObjectWithTag("Hero").SendMessage("OnHeroChanged", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Width is the leading digits before the first non-digit; height is the digits after the last
	/// non-digit, scanning from the second-to-last character. For "1280 x 720", width stops at the
	/// space at index 4 (1280) and height is Substring(7, 3) = 720. With no separator both values
	/// keep their defaults of 1920 and 1080.
	/// </summary>
	private void ChangeResolution(string resolution)
	{
		int width = 1920;
		int height = 1080;
		for (int i = 0; i < resolution.Length; i++)
		{
			if (char.IsNumber(resolution[i]))
			{
				continue;
			}
			width = int.Parse(resolution.Substring(0, i));
			break;
		}
		for (int j = resolution.Length - 2; j >= 0; j--)
		{
			if (!char.IsNumber(resolution[j]))
			{
				height = int.Parse(resolution.Substring(j + 1, resolution.Length - j - 1));
				break;
			}
		}
		Screen.SetResolution(width, height, windowed);
		CameraSetup.setResolution(width, height);
		StartCoroutine("WaitThenUpdateUI");
		// A Map object exists only in some scenes; without one the view distance is not
		// recalculated.
		GameObject mapObject = GameObject.FindGameObjectWithTag("Map");
		if (mapObject != null)
		{
			mapObject.GetComponent<MapInstance>().recalculateViewDistance();
		}
	}

	/// <summary>
	/// Delays the UIRoot aspect adjustment by half a second after SetResolution is requested, and
	/// runs it only in game.
	/// </summary>
	private IEnumerator WaitThenUpdateUI()
	{
		yield return new WaitForSeconds(0.5f);
		if (!titleScreen)
		{
			GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().AdjustForAspectRatio();
		}
	}

	private void OnAbandonButtonClick()
	{
		CloseWindow();
		GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowQuestion(base.gameObject, "OnAbandonConfirm", "question_abandon");
	}

	private void OnAbandonConfirm(bool yesClicked)
	{
		if (yesClicked)
		{
			// Abandoning counts as a normal death sent to the hero.
			GameObject.FindGameObjectWithTag("Hero").SendMessage("Die", DeathType.Normal, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void UpdatePushNotifsButtonState()
	{
		if ((bool)pushCheckbox)
		{
			pushCheckbox.SetActive(false);
		}
	}

	private void UpdateLanguageButtonsState()
	{
	}

	private void UpdateResolutionMenuState()
	{
		if ((bool)resolutionPopupMenu)
		{
			// Set directly to the "W x H" string that ShowWindow inserted into the list.
			resolutionPopupMenu.mSelectedItem = Screen.width + " x " + Screen.height;
		}
	}

	private void UpdateLanguageMenuState()
	{
		if ((bool)languagePopupMenu)
		{
			languagePopupMenu.mSelectedItem = Localization.instance.currentLanguage;
		}
	}

	private void UpdateSoundSliders()
	{
		// AudioManager volumes use a 0–100 scale and sliders use 0–1, so 75 becomes 0.75 here; the
		// slider handlers below multiply back, so 0.75 gives 75.
		musicSlider.rawValue = (float)AudioManager.instance.musicVolume * 0.01f;
		musicSlider.ForceUpdate();
		sfxSlider.rawValue = (float)AudioManager.instance.sfxVolume * 0.01f;
		sfxSlider.ForceUpdate();
	}

	private void UpdateSoundButtonsState()
	{
		musicCheckbox.SendMessage("SetCheckbox", AudioManager.MusicOn, SendMessageOptions.DontRequireReceiver);
		sfxCheckbox.SendMessage("SetCheckbox", AudioManager.SFXOn, SendMessageOptions.DontRequireReceiver);
	}

	private void OnMusicSliderChange(float stepValue)
	{
		AudioManager.SetMusicVolume(stepValue * 100f);
	}

	private void OnSFXSliderChange(float stepValue)
	{
		AudioManager.SetSFXVolume(stepValue * 100f);
	}

	private void RestorePurchases()
	{
		Debug.Log("Restoring purchases");
	}

	private void GoToForum()
	{
		Application.OpenURL("http://www.studio.example/forums/viewforum.php?f=2&sid=SESSION_ID_PLACEHOLDER");
	}

	private void Login()
	{
		Debug.Log("Login button clicked");
		// The social-platform choice is stored as 1 or 0 and saved at once.
		PlayerPrefs.SetInt("UseSocialPlatform", 1);
		PlayerPrefs.Save();
	}

	private void SignOut()
	{
		PlayerPrefs.SetInt("UseSocialPlatform", 0);
		PlayerPrefs.Save();
	}
}

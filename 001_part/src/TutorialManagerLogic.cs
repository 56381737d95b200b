using UnityEngine;

/// <summary>
/// The tutorial: each hint (named by its localization key, e.g. "TutorialLevel_Locked_Door") is
/// shown once as an incoming message, and a hint that is shown or no longer needed is marked
/// finished for good. The scene loader makes this object while the tutorial is not finished, so
/// instance is null once it is. The hub part is finished when the clone vats, the survival kit and
/// the training window have all been shown; that finishes the whole tutorial.
/// </summary>
public class TutorialManagerLogic : MonoBehaviour
{
	public static TutorialManagerLogic instance;

	private static readonly string[] hubSteps = { "HUBLevel_CloneVats", "HUBLevel_SurvivalKit", "HUBLevel_TrainingWindow" };

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Shows the hint unless it is already finished, and marks it finished.
	/// </summary>
	public static void ShowTutorialMessage(string messageID)
	{
		if (IsFinished(messageID))
		{
			return;
		}
		SetTutorialMessageAsFinished(messageID);

		IncomingMessageInfo message = new IncomingMessageInfo();
		message.message = Localization.instance.Get(messageID);
		GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRootManager>().ShowIncomingMessage(message);
	}

	/// <summary>
	/// Marks the hint as no longer needed without showing it; it is kept in PlayerPrefs.
	/// </summary>
	public static void SetTutorialMessageAsFinished(string messageID)
	{
		PlayerPrefs.SetInt(PrefsKey(messageID), 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// True when the whole tutorial is finished, or when every hub step has now been shown, in
	/// which case the boot save records the tutorial as finished.
	/// </summary>
	public static bool CheckForHUBFinished()
	{
		BootSaveData bootSaveData = new BootSaveData();
		bootSaveData.Load();
		if (bootSaveData.finishedTutorial == 1)
		{
			return true;
		}
		foreach (string step in hubSteps)
		{
			if (!IsFinished(step))
			{
				return false;
			}
		}
		bootSaveData.finishedTutorial = 1;
		bootSaveData.Save();
		return true;
	}

	private static bool IsFinished(string messageID)
	{
		return PlayerPrefs.GetInt(PrefsKey(messageID)) == 1;
	}

	private static string PrefsKey(string messageID)
	{
		return "tutorial_" + messageID;
	}
}

using UnityEngine;

/// <summary>
/// The yes/no question window. ShowQuestion shows the question (a localization key, or text that
/// is already localized), locks the hero's turns and the keyboard while it is up, and the answer
/// goes back to the asker as callbackFunction(bool): true for yes. Turns are unlocked on the
/// answer unless the asker wants them kept locked.
/// </summary>
public class QuestionPanelHandler : MonoBehaviour
{
	public UILabel questionLabel;

	private GameObject src;
	private string callbackFunction;
	private bool keepTurnLocked;

	public void ShowQuestion(GameObject src, string callbackFunction, string question, bool keepTurnLocked = false)
	{
		this.src = src;
		this.callbackFunction = callbackFunction;
		this.keepTurnLocked = keepTurnLocked;

		// Get returns the key itself when it has no text, so ready-made text shows as it is.
		questionLabel.text = Localization.instance.Get(question);
		gameObject.SetActive(true);

		SceneLoader.BlockKeyboardInput = true;
		GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().turnHandler.lockTurn = true;
	}

	private void OnYesClick()
	{
		Answer(true);
	}

	private void OnNoClick()
	{
		Answer(false);
	}

	/// <summary>
	/// The window closes and input is given back before the callback runs, so the asker can open
	/// another window or lock input again from it.
	/// </summary>
	private void Answer(bool yes)
	{
		gameObject.SetActive(false);
		SceneLoader.BlockKeyboardInput = false;
		if (!keepTurnLocked)
		{
			GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().turnHandler.lockTurn = false;
		}
		src.SendMessage(callbackFunction, yes, SendMessageOptions.DontRequireReceiver);
	}
}

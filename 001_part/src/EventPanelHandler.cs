using UnityEngine;

/// <summary>
/// The story event panel. It listens to the map's EventHandler: when an event asks its question
/// the window shows the event's text and its two options (an option whose requirements are not
/// met cannot be clicked); the chosen option goes back to the handler. The stat check's roll is
/// then shown against the option's value, and after that the outcome; each is acknowledged with
/// the continue button, and the last acknowledgement ends the event and closes the window.
/// </summary>
public class EventPanelHandler : MonoBehaviour
{
	public GameObject window;
	public UILabel textLabel;
	public UILabel option1Label;
	public UILabel option2Label;
	public GameObject option1Button;
	public GameObject option2Button;
	public GameObject continueButton;

	private EventHandler eventHandler;

	void Start()
	{
		eventHandler = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>().eventHandler;
		eventHandler.uiListeners.Add(gameObject);
	}

	void OnEventStateChange()
	{
		switch (eventHandler.state)
		{
			case EventState.WaitingForResponse:
				textLabel.text = eventHandler.currentEvent.eventStartBlurb;
				SetOption(eventHandler.option1, option1Label, option1Button);
				SetOption(eventHandler.option2, option2Label, option2Button);
				Show(true);
				break;
			case EventState.WaitingForTestAcknowledgement:
				// The roll (fate bonus plus the stat) must exceed the option's value.
				textLabel.text = eventHandler.selectedOption.statCheckType + " " + eventHandler.heroTestValue + " / " + eventHandler.selectedOption.statCheckValue;
				Show(false);
				break;
			case EventState.WaitingForResultAcknowledgement:
				textLabel.text = eventHandler.passedTest ? eventHandler.selectedOption.successResultBlurb : eventHandler.selectedOption.failureResultBlurb;
				Show(false);
				break;
			case EventState.NoEvent:
				window.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// The option's verb, with its stat check when it has one; example: "Lift (Strength 6)".
	/// </summary>
	private void SetOption(EventOption option, UILabel label, GameObject button)
	{
		label.text = option.verb;
		if (option.statCheckType != EventOptionCheckStat.None)
		{
			label.text += " (" + option.statCheckType + " " + option.statCheckValue + ")";
		}
		bool allowed = true;
		foreach (EventOptionRequirements requirement in option.requirements)
		{
			if (requirement != null && !requirement.CheckRequirements())
			{
				allowed = false;
			}
		}
		button.collider.enabled = allowed;
	}

	/// <summary>
	/// Opens the window with either the two option buttons or the continue button.
	/// </summary>
	private void Show(bool options)
	{
		window.SetActive(true);
		option1Button.SetActive(options);
		option2Button.SetActive(options);
		continueButton.SetActive(!options);
	}

	public void OnOption1Click()
	{
		eventHandler.SetResponse(eventHandler.option1);
	}

	public void OnOption2Click()
	{
		eventHandler.SetResponse(eventHandler.option2);
	}

	public void OnContinueClick()
	{
		eventHandler.State = EventState.GotAcknowledgement;
	}
}

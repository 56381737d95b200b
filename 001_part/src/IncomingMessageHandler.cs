using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The incoming message window. Messages queue up and are shown one at a time, each until the
/// window is clicked (SkipMessage) or displayDuration seconds pass. The hero's turns stay locked
/// while messages are up (held each frame, so the hero's own start cannot free them), and a caller
/// can wait for lockTurn to clear; a lock that was already there (an event or another window) is
/// left in place. When the last one closes,
/// the object named by SetTarget, if any, is sent BeginAnimation.
/// The handler's own object must stay active (it is found by name, "Incoming Messages"); the
/// window child is what shows and hides.
/// </summary>
public class IncomingMessageHandler : MonoBehaviour
{
	public GameObject window;
	public UILabel messageLabel;
	public float displayDuration = 4f;

	private List<IncomingMessageInfo> queue = new List<IncomingMessageInfo>();
	private string targetName = string.Empty;
	private bool showing = false;
	private bool skip = false;
	private TurnHandler turnHandler;
	private bool lockedHere = false;

	public void ShowMessage(IncomingMessageInfo message)
	{
		queue.Add(message);
		BeginShowing();
	}

	public void ShowMessage(List<IncomingMessageInfo> messages)
	{
		queue.AddRange(messages);
		BeginShowing();
	}

	/// <summary>
	/// Names the object (found by name when the messages end) that carries on once the current
	/// messages are over, e.g. "Mission Complete".
	/// </summary>
	public void SetTarget(string target)
	{
		targetName = target;
	}

	/// <summary>
	/// Closes the message on show and moves to the next; the window's button sends this.
	/// </summary>
	public void SkipMessage()
	{
		skip = true;
	}

	private void BeginShowing()
	{
		// Messages added while the window is up join the running queue.
		if (!showing)
		{
			showing = true;
			StartCoroutine(ShowQueue());
		}
	}

	void LateUpdate()
	{
		if (showing && lockedHere)
		{
			turnHandler.lockTurn = true;
		}
	}

	private IEnumerator ShowQueue()
	{
		turnHandler = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroInstance>().turnHandler;
		lockedHere = !turnHandler.lockTurn;
		turnHandler.lockTurn = true;
		window.SetActive(true);

		while (queue.Count > 0)
		{
			messageLabel.text = queue[0].message;
			queue.RemoveAt(0);
			skip = false;
			float shownFor = 0f;
			while (!skip && shownFor < displayDuration)
			{
				shownFor += Time.deltaTime;
				yield return null;
			}
		}

		window.SetActive(false);
		if (lockedHere)
		{
			turnHandler.lockTurn = false;
		}
		showing = false;

		if (targetName != string.Empty)
		{
			GameObject target = GameObject.Find(targetName);
			targetName = string.Empty;
			if (target != null)
			{
				target.SendMessage("BeginAnimation", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

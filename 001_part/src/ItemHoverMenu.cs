using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The row of action buttons shown over an inventory slot. The first button is the slot's default
/// action (a click on the slot or its number key runs it).
/// </summary>
public class ItemHoverMenu : MonoBehaviour
{
	public List<HoverButton> buttons = new List<HoverButton>();

	/// <summary>
	/// Gives the first buttons the actions in order and hides the ones left over; there must be at
	/// least as many buttons as actions.
	/// </summary>
	public void InitializeButtons(GameObject target, List<ButtonActionType> actions, bool isUsable)
	{
		for (int i = 0; i < buttons.Count; i++)
		{
			if (i < actions.Count)
			{
				buttons[i].InitializeButton(target, actions[i], isUsable);
			}
			else
			{
				buttons[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// True while the pointer is over any shown button.
	/// </summary>
	public bool IsOver
	{
		get
		{
			foreach (HoverButton button in buttons)
			{
				if (button.gameObject.activeSelf && button.IsOver)
				{
					return true;
				}
			}
			return false;
		}
	}
}

// Stand-in for the NGUI 2.x UI library: UIPopupList, a drop-down list of strings.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A drop-down list of items. Choosing an item (setting selection) shows it on textLabel and
/// sends functionName with the item to eventReceiver. On Start the stored choice (or the first
/// item) is chosen that way. Setting mSelectedItem directly changes the choice without either.
/// </summary>
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string mSelectedItem;
	public UILabel textLabel;
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";

	public string selection
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value)
			{
				return;
			}
			mSelectedItem = value;
			if (textLabel != null)
			{
				textLabel.text = value;
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private void Start()
	{
		if (textLabel == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(mSelectedItem))
		{
			if (items.Count > 0)
			{
				selection = items[0];
			}
		}
		else
		{
			string chosen = mSelectedItem;
			mSelectedItem = null;
			selection = chosen;
		}
	}
}

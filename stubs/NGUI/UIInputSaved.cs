// Stand-in for the NGUI 2.x UI library: UIInputSaved, a text input field.
using UnityEngine;

/// <summary>
/// A text input field shown on label. An empty field stands for defaultText: that is what the
/// label shows and what text reads.
/// </summary>
public class UIInputSaved : MonoBehaviour
{
	public UILabel label;
	public string defaultText = "";

	private string mText = "";

	/// <summary>
	/// What was typed, or defaultText while nothing was. Setting it shows it on the label.
	/// </summary>
	public string text
	{
		get { return string.IsNullOrEmpty(mText) ? defaultText : mText; }
		set
		{
			mText = value ?? "";
			if (label != null)
			{
				label.text = text;
			}
		}
	}
}

// Stand-in for the NGUI 2.x UI library: UILocalize, which sets its label's text from a
// localization key.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets the UILabel on its object to the text of key in the current language: on Start, on each
/// OnEnable after that, on Localize, and when the language changes. An empty key is taken from
/// the label's text the first time.
/// </summary>
public class UILocalize : MonoBehaviour
{
	private static readonly List<UILocalize> mEnabled = new List<UILocalize>();

	public string key;

	private string mLanguage;
	private bool mStarted;

	/// <summary>
	/// Re-localizes every enabled UILocalize not yet showing the language of loc.
	/// </summary>
	internal static void LocalizeAll(Localization loc)
	{
		mEnabled.RemoveAll(item => item == null);
		foreach (UILocalize item in mEnabled.ToArray())
		{
			if (item.mLanguage != loc.currentLanguage)
			{
				item.Localize();
			}
		}
	}

	private void OnEnable()
	{
		mEnabled.Add(this);
		if (mStarted)
		{
			Localize();
		}
	}

	private void OnDisable()
	{
		mEnabled.Remove(this);
	}

	private void Start()
	{
		mStarted = true;
		Localize();
	}

	public void Localize()
	{
		Localization loc = Localization.instance;
		UILabel label = GetComponent<UILabel>();
		if (label != null)
		{
			if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key))
			{
				key = label.text;
			}
			label.text = string.IsNullOrEmpty(key) ? "" : loc.Get(key);
		}
		mLanguage = loc.currentLanguage;
	}
}

// Stand-in for the NGUI 2.x UI library: Localization, the texts of the current language.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts of the current language, read from the text asset Localization/&lt;language&gt;
/// (Resources/Localization/&lt;language&gt;.txt): one "key = text" a line, "\n" in a text for a
/// line break, lines starting with "//" skipped. The language starts as the one saved in
/// PlayerPrefs ("Language"), else English; changing it saves it and re-localizes every
/// enabled UILocalize. There is one instance: the first one to wake, or one made on first use.
/// </summary>
public class Localization : MonoBehaviour
{
	private static Localization mInstance;

	private string mLanguage;
	private readonly Dictionary<string, string> mTexts = new Dictionary<string, string>();

	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject go = new GameObject("Localization");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<Localization>();
			}
			return mInstance;
		}
	}

	private void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
		}
		else if (mInstance != this)
		{
			Destroy(this);
		}
	}

	/// <summary>
	/// Every key and its text in the current language.
	/// </summary>
	public Dictionary<string, string> mDictionary
	{
		get
		{
			EnsureLoaded();
			return mTexts;
		}
	}

	public string currentLanguage
	{
		get
		{
			EnsureLoaded();
			return mLanguage;
		}
		set
		{
			if (mLanguage == value)
			{
				return;
			}
			Load(value);
			UILocalize.LocalizeAll(this);
		}
	}

	/// <summary>
	/// The text for key in the current language, or the key itself when there is none.
	/// </summary>
	public string Get(string key)
	{
		EnsureLoaded();
		string value;
		if (key != null && mTexts.TryGetValue(key, out value))
		{
			return value;
		}
		return key;
	}

	public static string Localize(string key)
	{
		return instance.Get(key);
	}

	private void EnsureLoaded()
	{
		if (mLanguage == null)
		{
			Load(PlayerPrefs.GetString("Language", "English"));
		}
	}

	private void Load(string language)
	{
		mLanguage = language;
		mTexts.Clear();
		TextAsset asset = Resources.Load("Localization/" + language, typeof(TextAsset)) as TextAsset;
		if (asset != null)
		{
			foreach (string rawLine in asset.text.Split('\n'))
			{
				string line = rawLine.Trim();
				int equals = line.IndexOf('=');
				if (line.StartsWith("//") || equals < 0)
				{
					continue;
				}
				mTexts[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim().Replace("\\n", "\n");
			}
		}
		PlayerPrefs.SetString("Language", language);
	}
}

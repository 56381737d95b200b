// Stand-in for the game engine (UnityEngine): PlayerPrefs, key/value settings kept in the text
// file <ApplicationData>/PlayerPrefs.txt. The file is read on first use and written by Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// Values are int or string; null until the file has been read.
		private static Dictionary<string, object> values;

		static PlayerPrefs()
		{
			// A reset forgets the values in memory, so the next call reads the file again (a new HOME is seen).
			EngineHost.OnReset += () => values = null;
		}

		private static string FilePath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "PlayerPrefs.txt"); }
		}

		// File format: one entry a line, "<kind>\t<key>\t<value>", kind i or s; backslash,
		// tab and line breaks in keys and values are escaped as \\, \t, \n, \r.
		private static Dictionary<string, object> Values
		{
			get
			{
				if (values != null)
					return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(FilePath))
					return values;
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] parts = line.Split('\t');
					if (parts.Length != 3)
						continue;
					string key = Unescape(parts[1]);
					string text = Unescape(parts[2]);
					switch (parts[0])
					{
						case "i": values[key] = int.Parse(text, CultureInfo.InvariantCulture); break;
						case "s": values[key] = text; break;
					}
				}
				return values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		/// <summary>Writes every value to the file.</summary>
		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> entry in Values)
			{
				string kind = entry.Value is int ? "i" : "s";
				string value = Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
				text.Append(kind).Append('\t').Append(Escape(entry.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, text.ToString());
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					i++;
					result.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
				}
				else
					result.Append(s[i]);
			}
			return result.ToString();
		}
	}
}

// Stand-in for NGUI's Localization and UILocalize: reads CSV text assets (a header row `KEY,Language,...`,
// then one row per key; quoted values may hold commas, quotes doubled) and answers a key in the
// selected language, or the key itself when it has no text. With no file loaded, the first use
// loads the TextAsset "Localization" from Resources.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static List<string> s_languages = new List<string>();
	static Dictionary<string, Dictionary<string, string>> s_texts = new Dictionary<string, Dictionary<string, string>>();
	static string s_language;
	static bool s_loaded;

	public static string[] knownLanguages
	{
		get
		{
			LoadDefault();
			return s_languages.ToArray();
		}
	}

	/// The selected language: the first known one until another known one is chosen.
	public static string language
	{
		get
		{
			LoadDefault();
			if (string.IsNullOrEmpty(s_language) && s_languages.Count > 0)
				s_language = s_languages[0];
			return s_language;
		}
		set
		{
			LoadDefault();
			if (s_language == value || !s_languages.Contains(value))
				return;
			s_language = value;
			UILocalize.LocalizeAll();
		}
	}

	public static bool Exists(string key)
	{
		return Text(key) != null;
	}

	public static string Get(string key)
	{
		return Text(key) ?? key;
	}

	/// Reads a CSV asset; without merge, what was loaded before is dropped.
	public static bool LoadCSV(TextAsset asset, bool merge)
	{
		if (asset == null)
			return false;
		List<List<string>> rows = ParseCSV(asset.text);
		if (rows.Count == 0 || rows[0].Count < 2)
			return false;
		if (!merge)
		{
			s_languages.Clear();
			s_texts.Clear();
		}
		s_loaded = true;
		List<string> header = rows[0];
		for (int column = 1; column < header.Count; ++column)
		{
			string lang = header[column].Trim();
			if (!s_texts.ContainsKey(lang))
			{
				s_languages.Add(lang);
				s_texts[lang] = new Dictionary<string, string>();
			}
			for (int i = 1; i < rows.Count; ++i)
			{
				List<string> row = rows[i];
				if (row.Count > column && row[0].Length > 0)
					s_texts[lang][row[0]] = row[column];
			}
		}
		return true;
	}

	static void LoadDefault()
	{
		if (s_loaded)
			return;
		s_loaded = true;
		LoadCSV(Resources.Load("Localization", typeof(TextAsset)) as TextAsset, false);
	}

	static string Text(string key)
	{
		Dictionary<string, string> texts;
		string text;
		if (key != null && language != null && s_texts.TryGetValue(s_language, out texts) && texts.TryGetValue(key, out text))
			return text;
		return null;
	}

	static List<List<string>> ParseCSV(string csv)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < csv.Length; ++i)
		{
			char c = csv[i];
			if (quoted)
			{
				if (c != '"')
					field.Append(c);
				else if (i + 1 < csv.Length && csv[i + 1] == '"')
					field.Append(csv[++i]);
				else
					quoted = false;
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Length = 0;
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n')
					++i;
				row.Add(field.ToString());
				field.Length = 0;
				if (row.Count > 1 || row[0].Length > 0)
					rows.Add(row);
				row = new List<string>();
			}
			else
				field.Append(c);
		}
		row.Add(field.ToString());
		if (row.Count > 1 || row[0].Length > 0)
			rows.Add(row);
		return rows;
	}
}

/// Puts the localized text of its key on the label of its object when enabled, on the OnLocalize
/// message, and when the language changes.
public class UILocalize : MonoBehaviour
{
	static List<UILocalize> s_enabled = new List<UILocalize>();

	public string key;

	void OnEnable()
	{
		s_enabled.Add(this);
		OnLocalize();
	}

	void OnDisable()
	{
		s_enabled.Remove(this);
	}

	void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(key))
			label.text = Localization.Get(key);
	}

	internal static void LocalizeAll()
	{
		foreach (UILocalize localize in s_enabled.ToArray())
			if (localize != null)
				localize.OnLocalize();
	}
}

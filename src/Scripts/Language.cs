using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Game texts by key, read from Resources/Languages/{ES,BR,EN} (one KEY=value a line)
/// </summary>
public static class Language
{
	// Loaded string tables by language
	private static Dictionary<LanguageCode, Dictionary<string, string>> _tables = new Dictionary<LanguageCode, Dictionary<string, string>>();
	// Language chosen with SwitchLanguage, null until the first switch
	private static LanguageCode? _switched;

	/// <summary>
	/// The device language
	/// </summary>
	public static LanguageCode CurrentLanguage()
	{
		switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
		{
		case "es":
			return LanguageCode.ES;
		case "pt":
			return LanguageCode.BR;
		default:
			return LanguageCode.EN;
		}
	}

	public static void SwitchLanguage(LanguageCode lang)
	{
		_switched = lang;
	}

	/// <summary>
	/// Text of the key in the language in use, or the key itself when it has none
	/// </summary>
	public static string Get(string key)
	{
		LanguageCode lang = _switched ?? (GameDataManager.Data != null ? GameDataManager.Data.LangSettings : CurrentLanguage());
		string value;
		return GetTable(lang).TryGetValue(key, out value) ? value : key;
	}

	private static Dictionary<string, string> GetTable(LanguageCode lang)
	{
		Dictionary<string, string> table;
		if (_tables.TryGetValue(lang, out table))
			return table;

		table = new Dictionary<string, string>();
		TextAsset file = Resources.Load<TextAsset>("Languages/" + lang);
		if (file != null)
		{
			foreach (string line in file.text.Split('\n'))
			{
				int split = line.IndexOf('=');
				if (split > 0)
					table[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r');
			}
		}
		_tables[lang] = table;
		return table;
	}
}

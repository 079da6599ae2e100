// Stand-in for the localization package: KEY=value lines from Resources/Languages/<CODE>.txt, the code kept in PlayerPrefs "language".
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LanguageCode { EN, FR, ES, DE, IT, NL, ZH, JA, KO, RU, PL, PT }

public static class Language
{
	static Dictionary<string, Dictionary<string, string>> files = new Dictionary<string, Dictionary<string, string>>();

	static string Code => PlayerPrefs.GetString("language", "EN");

	public static string Get(string key)
	{
		string code = Code;
		if (!files.TryGetValue(code, out var table))
		{
			files[code] = table = new Dictionary<string, string>();
			var asset = Resources.Load("Languages/" + code, typeof(TextAsset)) as TextAsset;
			if (asset != null)
				foreach (string line in asset.text.Split('\n'))
				{
					int i = line.IndexOf('=');
					if (i > 0) table[line.Substring(0, i).Trim()] = line.Substring(i + 1).TrimEnd('\r');
				}
		}
		return table.TryGetValue(key, out string value) ? value : "";
	}

	public static void SwitchLanguage(string code) { PlayerPrefs.SetString("language", code); }

	public static LanguageCode CurrentLanguage() => (LanguageCode)Enum.Parse(typeof(LanguageCode), Code);
}

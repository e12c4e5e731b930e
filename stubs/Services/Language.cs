// Stand-in for the localisation library: strings come from Resources/Languages/<code>.txt, one a line
// as "SHEET<tab>KEY<tab>Text". English unless switched.
using System.Collections.Generic;
using UnityEngine;

public enum LanguageCode { EN, KO, AR }

public static class Language
{
	private static LanguageCode _current = LanguageCode.EN;
	private static Dictionary<string, string> _strings;

	public static LanguageCode CurrentLanguage() { return _current; }

	/// <summary>Switches the language; its strings file is read on the next Get.</summary>
	public static void SetLanguage(LanguageCode code) { _current = code; _strings = null; }

	/// <summary>Looks the key up in each of the comma-separated sheets in turn; a missing key comes back as itself.</summary>
	public static string Get(string key, string sheets)
	{
		if (_strings == null)
		{
			_strings = new Dictionary<string, string>();
			TextAsset file = Resources.Load<TextAsset>("Languages/" + _current);
			foreach (string line in file == null ? new string[0] : file.text.Split('\n'))
			{
				string[] parts = line.TrimEnd('\r').Split('\t');
				if (parts.Length == 3)
				{
					_strings[parts[0] + "/" + parts[1]] = parts[2];
				}
			}
		}
		foreach (string sheet in sheets.Split(','))
		{
			string text;
			if (_strings.TryGetValue(sheet.Trim() + "/" + key, out text))
			{
				return text;
			}
		}
		return key;
	}
}

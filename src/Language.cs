using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using UnityEngine;

/// <summary>
/// Localized strings. Each sheet is a Resources text asset "Languages/{LANG}_{sheet}" of
/// &lt;entry name="KEY"&gt;text&lt;/entry&gt; elements; the sheet titles and the default language
/// come from the LocalizationSettings asset "Languages/LocalizationSettings". The sheets are
/// read on first use and kept in currentEntrySheets, where more entries may be added later.
/// </summary>
public static class Language
{
	private const string SETTINGS_PATH = "Languages/LocalizationSettings";
	private const string SHEETS_PATH = "Languages/";
	private const string DEFAULT_LANGUAGE = "EN";
	private const string DEFAULT_SHEET = "Sheet1";

	private static string currentLanguage;
	private static string[] sheetTitles;
	private static Dictionary<string, Dictionary<string, string>> entrySheets;

	/// <summary>
	/// Entries of the current language by sheet title, then by key.
	/// </summary>
	public static Dictionary<string, Dictionary<string, string>> currentEntrySheets
	{
		get
		{
			LoadSheets();
			return entrySheets;
		}
	}

	/// <summary>
	/// Code of the language in use, such as "EN".
	/// </summary>
	public static string CurrentLanguage()
	{
		LoadSheets();
		return currentLanguage;
	}

	/// <summary>
	/// Text for the key, looked up in each sheet in order. A key that no sheet holds comes back
	/// as it is, so callers may pass either a key or text.
	/// </summary>
	public static string Get(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return key;
		}

		LoadSheets();
		foreach (string sheetTitle in sheetTitles)
		{
			Dictionary<string, string> sheet;
			string value;
			if (entrySheets.TryGetValue(sheetTitle, out sheet) && sheet.TryGetValue(key, out value))
			{
				return value;
			}
		}
		return key;
	}

	/// <summary>
	/// Text for the key with each token (such as "{0}") replaced by its value.
	/// </summary>
	public static string Get(string key, Dictionary<string, string> tokenReplacements)
	{
		string text = Get(key);
		if (tokenReplacements != null && text != null)
		{
			foreach (KeyValuePair<string, string> pair in tokenReplacements)
			{
				text = text.Replace(pair.Key, pair.Value);
			}
		}
		return text;
	}

	/// <summary>
	/// The number with thousands separators, such as 1,234,567.
	/// </summary>
	public static string FormatNumberWithSperators(decimal number)
	{
		return number.ToString("#,##0.##", CultureInfo.InvariantCulture);
	}

	private static void LoadSheets()
	{
		if (entrySheets != null)
		{
			return;
		}

		LocalizationSettings settings = Resources.Load(SETTINGS_PATH, typeof(LocalizationSettings)) as LocalizationSettings;
		currentLanguage = (settings != null && !string.IsNullOrEmpty(settings.defaultLangCode)) ? settings.defaultLangCode.ToUpper() : DEFAULT_LANGUAGE;
		sheetTitles = (settings != null && settings.sheetTitles != null && settings.sheetTitles.Length > 0) ? settings.sheetTitles : new string[] { DEFAULT_SHEET };

		entrySheets = new Dictionary<string, Dictionary<string, string>>();
		foreach (string sheetTitle in sheetTitles)
		{
			entrySheets[sheetTitle] = ReadSheet(Resources.Load(SHEETS_PATH + currentLanguage + "_" + sheetTitle, typeof(TextAsset)) as TextAsset);
		}
	}

	private static Dictionary<string, string> ReadSheet(TextAsset asset)
	{
		Dictionary<string, string> entries = new Dictionary<string, string>();
		if (asset == null || asset.bytes == null)
		{
			return entries;
		}

		using (XmlReader reader = XmlReader.Create(new MemoryStream(asset.bytes)))
		{
			reader.Read();
			while (!reader.EOF)
			{
				string entryTag = (reader.NodeType == XmlNodeType.Element && reader.Name == "entry") ? reader.GetAttribute("name") : null;
				if (entryTag != null)
				{
					// Reads past the element, so the reader already stands on the next node.
					entries[entryTag] = StringExtensions.UnescapeXML(reader.ReadElementContentAsString().Trim());
				}
				else
				{
					reader.Read();
				}
			}
		}
		return entries;
	}
}

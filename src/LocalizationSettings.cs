/*
 * Holds localization settings as a Unity asset and maps a language code string to LanguageCode.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationSettings : ScriptableObject {
	public string defaultLangCode = "EN";
	public string[] sheetTitles;
    [HideInInspector] public bool useSystemLanguagePerDefault = false;
	public LocalizationSettings()
	{

	}

	/// <summary>
	/// Matching ignores case through ToUpper; an unmatched code logs an error and falls back to EN.
	/// </summary>
	public static LanguageCode GetLanguageEnum(string langCode)
	{
		langCode = langCode.ToUpper();
		foreach (LanguageCode lc in System.Enum.GetValues(typeof(LanguageCode)))
		{
			if ((lc + string.Empty) == langCode)
			{
				return lc;
			}
		}
		Debug.LogError("ERORR: There is no language: ["+langCode+"]");
		return LanguageCode.EN;
	}
}

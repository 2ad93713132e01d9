/// <summary>
/// ISO 639-1 language codes, upper case, as LocalizationSettings.GetLanguageEnum matches them;
/// EN is the default.
/// </summary>
public enum LanguageCode
{
	EN,
	DE,
	ES,
	FR,
	IT,
	JA,
	KO,
	PT,
	RU,
	ZH
}

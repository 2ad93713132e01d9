using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Keeps the localization key of a text object, with its token values and layout limits, so the
/// text can be localized again when the values change (Relocalize).
/// </summary>
public class DynamicTranslate : MonoBehaviour
{
	public string LocalizationKey;

	/// <summary>
	/// Token replacements for the localized text, such as "{0}" to a number.
	/// </summary>
	public Dictionary<string, string> LocalizationParams;

	public float MaxLineWidth = -1;

	public bool WrapText;

	/// <summary>
	/// Puts the key on the text object (adding the component when it has none yet) and sets the
	/// localized text at once.
	/// </summary>
	public static DynamicTranslate Add(GameObject textObject, string localizationKey, Dictionary<string, string> localizationParams = null,
	                                   float maxLineWidth = -1, bool wrapText = false)
	{
		DynamicTranslate translate = textObject.GetComponent<DynamicTranslate>();
		if (translate == null)
		{
			translate = textObject.AddComponent<DynamicTranslate>();
		}

		translate.LocalizationKey = localizationKey;
		translate.LocalizationParams = localizationParams;
		translate.MaxLineWidth = maxLineWidth;
		translate.WrapText = wrapText;
		translate.Relocalize();
		return translate;
	}

	/// <summary>
	/// Sets the text again from the key and the current token values.
	/// </summary>
	public void Relocalize()
	{
		Localizer.SetLocalizedText(gameObject, Language.Get(LocalizationKey), LocalizationParams, MaxLineWidth, WrapText);
	}
}

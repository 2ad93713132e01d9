using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using DorveRo.LiteConfig;

/// <summary>
/// Shared helpers for number display, colours, layers, saved prefs and simple value tweens.
/// </summary>
public static class Util
{
	// Chip amounts are shown whole, with thousands separators: 1234567 gives "1,234,567".
	public static string formatNumber(this long number)
	{
		return number.ToString("#,##0");
	}

	public static string formatNumber(decimal number)
	{
		return number.ToString("#,##0");
	}

	public static string formatNumberToCharacters(long number, int numChars = 4, bool trimZeros = true, bool ceiling = false)
	{
		return NumberUtil.formatNumberToCharacters(number, numChars, trimZeros, ceiling);
	}

	// One colour channel given as 0..255, as a 0..1 value.
	public static float col(float channel)
	{
		return channel / 255f;
	}

	public static float col(int channel)
	{
		return channel / 255f;
	}

	public static Color col(int r, int g, int b)
	{
		return new Color(col(r), col(g), col(b), 1f);
	}

	// A colour written as 0xRRGGBB.
	public static Color col(uint rgb)
	{
		return col((int)((rgb >> 16) & 0xFF), (int)((rgb >> 8) & 0xFF), (int)(rgb & 0xFF));
	}

	public static void SetLayerRecursively(GameObject obj, int layer)
	{
		GameObjectUtils.SetLayerRecursively(obj, layer);
	}

	// The value may have been saved with SetString (purchase flows) or with SetInt; a missing or
	// unreadable value counts as 0.
	public static long PlayerPrefsGetStringOrIntAsLong(string key)
	{
		string text = PlayerPrefs.GetString(key, string.Empty);
		long value;
		if (!string.IsNullOrEmpty(text) && long.TryParse(text, out value))
		{
			return value;
		}
		return PlayerPrefs.GetInt(key, 0);
	}

	/// <summary>
	/// Moves the long property (or field) named memberName of target from start to end over duration
	/// seconds, setting it once a frame, and last to end exactly.
	/// </summary>
	public static IEnumerator LinearTween(object target, string memberName, float duration, long start, long end)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		PropertyInfo property = target.GetType().GetProperty(memberName, flags);
		FieldInfo field = property == null ? target.GetType().GetField(memberName, flags) : null;

		Action<long> setValue = value =>
		{
			if (property != null)
			{
				property.SetValue(target, value, null);
			}
			else if (field != null)
			{
				field.SetValue(target, value);
			}
		};

		float elapsed = 0f;
		while (elapsed < duration)
		{
			setValue((long)NumberUtil.LerpValue((decimal)(elapsed / duration), start, end));
			yield return null;
			elapsed += Time.deltaTime;
		}
		setValue(end);
	}

	// The Mega Lucky menu is skipped when the lite config shows at most one machine.
	public static bool ShouldSkipMlmMenu()
	{
		return LiteConfigAdapter.Instance.DataModel.MegaLuckyCards()
			.Count(card => card != null && card.Availability != Availability.Hidden) <= 1;
	}

	// Progress from the level's first to its last experience point, as a fraction.
	public static decimal getXpPercentage(decimal experience, decimal levelBegin, decimal levelEnd)
	{
		if (levelEnd == levelBegin)
		{
			return 0m;
		}
		return (experience - levelBegin) / (levelEnd - levelBegin);
	}

	// "John Smith" gives "John S.", cut to maxLength characters.
	public static string FirstNameLastInitial(string fullName, int maxLength)
	{
		if (string.IsNullOrEmpty(fullName))
		{
			return string.Empty;
		}

		string[] names = fullName.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string result = names[0];
		if (names.Length > 1)
		{
			result += " " + names[names.Length - 1][0] + ".";
		}
		if (result.Length > maxLength)
		{
			result = result.Substring(0, maxLength);
		}
		return result;
	}
}

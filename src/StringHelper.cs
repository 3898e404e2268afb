using System;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Text helpers. All localised text goes through Localize: the term is looked up in the current
/// language (I2 LocalizationManager); a term with no entry is shown as it is written, so English
/// terms read as English.
/// </summary>
public static class StringHelper
{
	/// <summary>
	/// The term in the current language, with {0}, {1}... filled from args when there are any.
	/// </summary>
	public static string Localize(this string term, params object[] args)
	{
		if (string.IsNullOrEmpty(term)) return term;
		string text = I2.Loc.LocalizationManager.GetTermTranslation(term);
		if (string.IsNullOrEmpty(text)) text = term;
		if (args == null || args.Length == 0) return text;
		try
		{
			return string.Format(text, args);
		}
		catch (FormatException)
		{
			Debug.LogWarning("StringHelper:Localize - Cannot fill \"" + text + "\" with " + args.Length + " values.");
			return text;
		}
	}

	/// <summary>
	/// The term for one of something, or its plural for any other count: "key" 1 gives "key", 3
	/// gives "keys" (the plural is looked up as a term of its own).
	/// </summary>
	public static string LocalizePlural(string term, int count)
	{
		if (string.IsNullOrEmpty(term) || count == 1) return Localize(term);
		return Localize(Pluralize(term));
	}

	static string Pluralize(string word)
	{
		string lower = word.ToLowerInvariant();
		if (lower.EndsWith("energy")) return word;
		if (lower.EndsWith("s") || lower.EndsWith("x") || lower.EndsWith("ch") || lower.EndsWith("sh")) return word + "es";
		if (lower.Length > 1 && lower.EndsWith("y") && "aeiou".IndexOf(lower[lower.Length - 2]) < 0)
			return word.Substring(0, word.Length - 1) + "ies";
		return word + "s";
	}

	/// <summary>
	/// The name of a coin multiplier: 2 gives "Double" ("Double coins time!").
	/// </summary>
	public static string MultiplerText(int multiplier)
	{
		switch (multiplier)
		{
			case 2: return "Double";
			case 3: return "Triple";
			case 4: return "Quadruple";
			default: return "x" + multiplier;
		}
	}

	/// <summary>
	/// Hides the numbers of a text that is not revealed yet: "Damage 120" gives "Damage ???".
	/// </summary>
	public static string MarkMystery(string text)
	{
		if (string.IsNullOrEmpty(text)) return text;
		return Regex.Replace(text, "[0-9]", "?");
	}

	public static string UCFirst(string s)
	{
		if (string.IsNullOrEmpty(s)) return s;
		return char.ToUpper(s[0]) + s.Substring(1);
	}

	/// <summary>
	/// The Roman numeral of a zero-based position, as the daily missions number their slots: 0 gives "I".
	/// </summary>
	public static string IntToRoman(int number)
	{
		number++;
		if (number <= 0) return number.ToString();
		int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
		string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < values.Length; i++)
		{
			while (number >= values[i])
			{
				sb.Append(numerals[i]);
				number -= values[i];
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// "mm:ss", e.g. 75.4 seconds gives "01:16" (seconds rounded up, so 0 shows only at the end).
	/// </summary>
	public static string SecondsToMinutesStr(float seconds)
	{
		int s = Mathf.Max(0, Mathf.CeilToInt(seconds));
		return string.Format("{0:00}:{1:00}", s / 60, s % 60);
	}

	/// <summary>
	/// "h:mm:ss", e.g. 10800 seconds gives "3:00:00".
	/// </summary>
	public static string SecondsToHoursStr(float seconds)
	{
		int s = Mathf.Max(0, Mathf.CeilToInt(seconds));
		return string.Format("{0}:{1:00}:{2:00}", s / 3600, (s / 60) % 60, s % 60);
	}

	public static string StripNonAlphanumeric(string s)
	{
		if (string.IsNullOrEmpty(s)) return string.Empty;
		return Regex.Replace(s, "[^a-zA-Z0-9]", string.Empty);
	}

	/// <summary>
	/// Whether the text is all Chinese characters (the CJK unified ideographs).
	/// </summary>
	public static bool IsChinese(string s)
	{
		return !string.IsNullOrEmpty(s) && Regex.IsMatch(s, "^[\u4e00-\u9fa5]+$");
	}

	public static bool IsEngOrNum(string s)
	{
		return !string.IsNullOrEmpty(s) && Regex.IsMatch(s, "^[a-zA-Z0-9]+$");
	}

	public static bool ContainChinese(string s)
	{
		return !string.IsNullOrEmpty(s) && Regex.IsMatch(s, "[\u4e00-\u9fa5]");
	}

	public static bool ContainEngOrNum(string s)
	{
		return !string.IsNullOrEmpty(s) && Regex.IsMatch(s, "[a-zA-Z0-9]");
	}
}

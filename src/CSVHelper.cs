using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The CSV parser every database uses, and the cell readers for the values in its cells.
///
/// Format it parses (a spreadsheet's "save as CSV"):
/// - Rows end at "\n", "\r\n" or "\r". SplitCsvToRows keeps every row, empty ones too, so a file
///   that ends with a line break has an empty last row (the callers count on it: e.g. a pattern
///   file's length row is rows[Length - 2]); removeEmptyRows drops blank rows. With respectQuotes
///   (the default) a line break inside a double quoted cell stays inside that row.
/// - Cells are separated by ','. A cell may be written in double quotes, which lets it hold ','
///   and line breaks; "" inside a quoted cell is one '"'. SplitCsvRow removes the quotes;
///   SplitCsvRowSimple splits at every ',' and keeps the text as it is. Cells are not trimmed.
///   An empty row gives one empty cell.
/// - Row 0 is usually a header: the callers skip it themselves, this parser returns every row.
/// - Inside a cell, lists are written with another separator, read by GetStringArrayBy(cell, "|")
///   (e.g. "a|b|c"); vectors as "x|y|z" (GetVector3) or "x|y" (GetVector2).
/// - Numbers use '.' for decimals whatever the machine's culture; booleans are 1/0, true/false,
///   yes/no, y/n (any case); dates are "yyyy-MM-dd HH:mm:ss".
/// A value that does not parse gives the default the caller passes.
/// </summary>
public static class CSVHelper
{
	#region Rows and cells
	public static string[] SplitCsvToRows(this TextAsset csv, bool respectQuotes = true, bool removeEmptyRows = false)
	{
		// A missing file (Resources.Load gave null) reads as no rows.
		if (csv == null) return new string[0];
		return SplitCsvToRows(csv.text, respectQuotes, removeEmptyRows);
	}

	public static string[] SplitCsvToRows(string csv, bool respectQuotes = true, bool removeEmptyRows = false)
	{
		List<string> rows = new List<string>();
		if (string.IsNullOrEmpty(csv)) return rows.ToArray();

		StringBuilder row = new StringBuilder();
		bool inQuotes = false;
		for (int i = 0; i < csv.Length; i++)
		{
			char c = csv[i];
			if (c == '"' && respectQuotes)
			{
				inQuotes = !inQuotes;
			}
			else if ((c == '\n' || c == '\r') && !inQuotes)
			{
				// "\r\n" ends one row, not two.
				if (c == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n') i++;
				AddRow(rows, row.ToString(), removeEmptyRows);
				row.Length = 0;
				continue;
			}
			row.Append(c);
		}
		AddRow(rows, row.ToString(), removeEmptyRows);
		return rows.ToArray();
	}

	static void AddRow(List<string> rows, string row, bool removeEmptyRows)
	{
		if (!removeEmptyRows || row.Trim().Length > 0) rows.Add(row);
	}

	public static string[] SplitCsvRow(this string row)
	{
		List<string> cells = new List<string>();
		if (row == null) return cells.ToArray();

		StringBuilder cell = new StringBuilder();
		bool inQuotes = false;
		for (int i = 0; i < row.Length; i++)
		{
			char c = row[i];
			if (inQuotes)
			{
				if (c == '"')
				{
					if (i + 1 < row.Length && row[i + 1] == '"') { cell.Append('"'); i++; }
					else inQuotes = false;
				}
				else cell.Append(c);
			}
			else if (c == '"') inQuotes = true;
			else if (c == ',') { cells.Add(cell.ToString()); cell.Length = 0; }
			else cell.Append(c);
		}
		cells.Add(cell.ToString());
		return cells.ToArray();
	}

	public static string[] SplitCsvRowSimple(string row)
	{
		return (row ?? string.Empty).Split(',');
	}

	/// <summary>
	/// Splits one cell at a separator, keeping empty parts ("a||b" gives "a", "", "b"). An empty or
	/// missing cell gives null, which the callers read as "no list".
	/// </summary>
	public static string[] GetStringArrayBy(this string s, string separator)
	{
		if (string.IsNullOrEmpty(s)) return null;
		return s.Split(new string[] { separator }, StringSplitOptions.None);
	}
	#endregion

	#region Cell values
	public static int GetInt(this string s, int defaultValue = 0)
	{
		if (s == null) return defaultValue;
		s = s.Trim();
		int i;
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		// "3.0" as an int reads 3.
		double d;
		if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d >= int.MinValue && d <= int.MaxValue)
			return (int)d;
		return defaultValue;
	}

	public static float GetFloat(this string s, float defaultValue = 0f)
	{
		float f;
		if (s != null && float.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		return defaultValue;
	}

	public static bool GetBool(string s)
	{
		if (s == null) return false;
		switch (s.Trim().ToLowerInvariant())
		{
			case "1": case "true": case "yes": case "y": case "t":
				return true;
			default:
				return false;
		}
	}

	public static DateTime GetDatTime(string s, DateTime defaultValue)
	{
		DateTime d;
		if (s != null && DateTime.TryParse(s.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
		return defaultValue;
	}

	/// <summary>
	/// A ShopItemType by its number (as the server sends it, "1") or by its name ("Gem", any case);
	/// anything else is None.
	/// </summary>
	public static ShopItemType GetShopItemType(string s)
	{
		if (string.IsNullOrEmpty(s)) return ShopItemType.None;
		s = s.Trim();
		int i;
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
			return Enum.IsDefined(typeof(ShopItemType), i) ? (ShopItemType)i : ShopItemType.None;
		foreach (string name in Enum.GetNames(typeof(ShopItemType)))
		{
			// "Coins" names Coin as well.
			if (string.Equals(name, s, StringComparison.OrdinalIgnoreCase) || string.Equals(name + "s", s, StringComparison.OrdinalIgnoreCase))
				return (ShopItemType)Enum.Parse(typeof(ShopItemType), name);
		}
		return ShopItemType.None;
	}

	public static Vector3 GetVector3(string s, Vector3 defaultValue)
	{
		return GetVector3("|", s, defaultValue);
	}

	/// <summary>
	/// "x|y|z"; missing parts keep the default's, parts that don't parse too.
	/// </summary>
	public static Vector3 GetVector3(string separator, string s, Vector3 defaultValue)
	{
		string[] parts = GetStringArrayBy(s, separator);
		if (parts == null) return defaultValue;
		Vector3 v = defaultValue;
		if (parts.Length > 0) v.x = GetFloat(parts[0], defaultValue.x);
		if (parts.Length > 1) v.y = GetFloat(parts[1], defaultValue.y);
		if (parts.Length > 2) v.z = GetFloat(parts[2], defaultValue.z);
		return v;
	}

	public static Vector2 GetVector2(string separator, string s, Vector2 defaultValue)
	{
		string[] parts = GetStringArrayBy(s, separator);
		if (parts == null) return defaultValue;
		Vector2 v = defaultValue;
		if (parts.Length > 0) v.x = GetFloat(parts[0], defaultValue.x);
		if (parts.Length > 1) v.y = GetFloat(parts[1], defaultValue.y);
		return v;
	}
	#endregion
}

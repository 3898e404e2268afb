/*
 * Stores arrays and a Vector3 in PlayerPrefs as single strings: numbers and bools are joined with
 * '|', and strings with a caller-chosen separator that defaults to newline. Getters split the
 * stored string and convert each part. A missing key yields an empty array, or, in the default
 * overloads, defaultSize copies of defaultValue. Setters return false for empty input or when
 * PlayerPrefs throws, in which case the exception is logged. Vector3 reuses the float-array path.
 */
using System;
using UnityEngine;
using System.Text;
using System.Linq;

public static class PlayerPrefsX
{
	public static bool SetVector3(string key, Vector3 vector)
	{
		// Stored as "x|y|z", e.g. (1, 2.5, 0) becomes "1|2.5|0" with a '.' culture.
		return SetFloatArray(key, new[] { vector.x, vector.y, vector.z });
	}

	public static Vector3 GetVector3(string key)
	{
		var floatArray = GetFloatArray(key);
		// Fewer than three stored values, including a missing key, give the zero vector; extra
		// values are ignored.
		if (floatArray.Length < 3) return new Vector3();
		return new Vector3(floatArray[0], floatArray[1], floatArray[2]);
	}

	public static bool SetBoolArray(string key, params bool[] boolArray)
	{
		// An empty array is rejected without writing, so the key keeps whatever it held before.
		if (boolArray.Length == 0) return false;

		StringBuilder body = new StringBuilder();
		// Every element but the last is followed by '|', so n values give n-1 separators, e.g.
		// {true, false} becomes "True|False".
		for (int i = 0; i < boolArray.Length - 1; ++i)
		{
			body.Append(boolArray[i]);
			body.Append("|");
		}
		body.Append(boolArray[boolArray.Length - 1]);
		try
		{
			PlayerPrefs.SetString(key, body.ToString());
		}
		catch (Exception ex)
		{
			Debug.Log(ex);
			return false;
		}

		return true;
	}

	public static bool[] GetBoolArray(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			var valueStrings = PlayerPrefs.GetString(key).Split(new[] { '|' });
			var boolArray = new bool[valueStrings.Length];
			for (int i = 0; i < valueStrings.Length; ++i)
			{
				// Convert.ToBoolean accepts "True"/"False" in any case and throws FormatException
				// on any other part.
				boolArray[i] = Convert.ToBoolean(valueStrings[i]);
			}
			return boolArray;
		}

		return new bool[] { };
	}

	/// <summary>
	/// An existing stored value wins even when its length differs from defaultSize.
	/// </summary>
	public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
	{
		if (PlayerPrefs.HasKey(key))
		{
			return GetBoolArray(key);
		}

		var boolArray = new bool[defaultSize];
		for (int i = 0; i < defaultSize; ++i)
		{
			boolArray[i] = defaultValue;
		}

		return boolArray;
	}

	public static bool SetIntArray(string key, params int[] intArray)
	{
		if (intArray.Length == 0) return false;

		StringBuilder body = new StringBuilder();
		for (int i = 0; i < intArray.Length - 1; ++i)
		{
			body.Append(intArray[i]);
			body.Append("|");
		}
		body.Append(intArray[intArray.Length - 1]);
		try
		{
			PlayerPrefs.SetString(key, body.ToString());
		}
		catch (Exception ex)
		{
			Debug.Log(ex);
			return false;
		}

		return true;
	}

	public static int[] GetIntArray(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			var valueStrings = PlayerPrefs.GetString(key).Split(new[] { '|' });
			var intArray = new int[valueStrings.Length];
			for (int i = 0; i < valueStrings.Length; ++i)
			{
				// Convert.ToInt32 throws on a non-numeric part, such as an empty string.
				intArray[i] = Convert.ToInt32(valueStrings[i]);
			}
			return intArray;
		}

		return new int[] { };
	}

	public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
	{
		if (PlayerPrefs.HasKey(key))
		{
			return GetIntArray(key);
		}

		var intArray = new int[defaultSize];
		for (int i = 0; i < defaultSize; ++i)
		{
			intArray[i] = defaultValue;
		}

		return intArray;
	}

	public static bool SetFloatArray(string key, params float[] floatArray)
	{
		if (floatArray.Length == 0) return false;

		StringBuilder body = new StringBuilder();
		for (int i = 0; i < floatArray.Length - 1; ++i)
		{
			// Floats are formatted with the current culture, and Convert.ToSingle parses them back
			// with it, so both sides must run under the same culture.
			body.Append(floatArray[i]);
			body.Append("|");
		}
		body.Append(floatArray[floatArray.Length - 1]);
		try
		{
			PlayerPrefs.SetString(key, body.ToString());
		}
		catch (Exception ex)
		{
			Debug.Log(ex);
			return false;
		}

		return true;
	}

	public static float[] GetFloatArray(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			var valueStrings = PlayerPrefs.GetString(key).Split(new[] { '|' });
			var floatArray = new float[valueStrings.Length];
			for (int i = 0; i < valueStrings.Length; ++i)
			{
				floatArray[i] = Convert.ToSingle(valueStrings[i]);
			}
			return floatArray;
		}

		return new float[] { };
	}

	public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
	{
		if (PlayerPrefs.HasKey(key))
		{
			return GetFloatArray(key);
		}

		var floatArray = new float[defaultSize];
		for (int i = 0; i < defaultSize; ++i)
		{
			floatArray[i] = defaultValue;
		}

		return floatArray;
	}

	public static bool SetStringArray(string key, char separator, params string[] stringArray)
	{
		if (stringArray.Length == 0) return false;

		try
		{
			// Elements are not escaped, so an element containing the separator comes back as
			// several elements.
			PlayerPrefs.SetString(key, String.Join(separator.ToString(), stringArray));
		}
		catch (Exception ex)
		{
			Debug.Log(ex);
			return false;
		}

		return true;
	}

	public static bool SetStringArray(string key, params string[] stringArray)
	{
		// Newline is the default separator, matching the GetStringArray overloads that take no
		// separator.
		if (!SetStringArray(key, '\n', stringArray))
			return false;

		return true;
	}

	public static string[] GetStringArray(string key, char separator)
	{
		if (PlayerPrefs.HasKey(key))
		{
			// Parts are returned without conversion, so an empty stored string yields one empty
			// element.
			var valueStrings = PlayerPrefs.GetString(key).Split(new[] { separator });
			return valueStrings;
		}

		return new string[] { };
	}

	public static string[] GetStringArray(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			var valueStrings = PlayerPrefs.GetString(key).Split(new[] { '\n' });
			return valueStrings;
		}

		return new string[] { };
	}

	public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize)
	{
		if (PlayerPrefs.HasKey(key))
		{
			var valueStrings = PlayerPrefs.GetString(key).Split(new[] { separator });
			return valueStrings;
		}

		var stringArray = new string[defaultSize];
		for (int i = 0; i < defaultSize; ++i)
		{
			stringArray[i] = defaultValue;
		}

		return stringArray;
	}

	public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
	{
		return GetStringArray(key, '\n', defaultValue, defaultSize);
	}
}

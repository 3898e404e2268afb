// Stands in for Prime31's MiniJSON: jsonDecode turns JSON text into Hashtable (objects), ArrayList
// (arrays), string, double (numbers), bool and null, and gives null for text that is not JSON;
// jsonEncode writes such values (and other dictionaries, lists and numbers) back as JSON.
// The parsing and writing are handed to System.Text.Json. In the global namespace, where the game's
// callers (some without `using Prime31`) find it.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class MiniJSON
{
	public static object jsonDecode(string json)
	{
		if (json == null)
			return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return FromElement(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object FromElement(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				var table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject())
					table[p.Name] = FromElement(p.Value);
				return table;
			case JsonValueKind.Array:
				var list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(FromElement(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	public static string jsonEncode(object value)
	{
		var stream = new MemoryStream();
		var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		using (var writer = new Utf8JsonWriter(stream, options))
			Write(writer, value);
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	static void Write(Utf8JsonWriter w, object value)
	{
		if (value == null) { w.WriteNullValue(); return; }
		if (value is string s) { w.WriteStringValue(s); return; }
		if (value is bool b) { w.WriteBooleanValue(b); return; }
		if (value is char c) { w.WriteStringValue(c.ToString()); return; }
		if (value is IDictionary dict)
		{
			w.WriteStartObject();
			foreach (DictionaryEntry kv in dict)
			{
				w.WritePropertyName(Convert.ToString(kv.Key, CultureInfo.InvariantCulture));
				Write(w, kv.Value);
			}
			w.WriteEndObject();
			return;
		}
		if (value is IEnumerable items)
		{
			w.WriteStartArray();
			foreach (object item in items)
				Write(w, item);
			w.WriteEndArray();
			return;
		}
		if (value is Enum) { w.WriteStringValue(value.ToString()); return; }
		if (value is IConvertible) { w.WriteNumberValue(Convert.ToDouble(value, CultureInfo.InvariantCulture)); return; }
		w.WriteStringValue(value.ToString());
	}
}

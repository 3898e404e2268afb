// Stands in for I2 Localization's LocalizationManager: the languages and terms come from the data
// file Resources/I2Languages.csv (a header "Key,<language>,<language>,..." and one row per term,
// comma-separated, fields in double quotes where they hold commas or quotes). The current language
// starts as the first one; setting a language the file does not have is ignored. A term with no
// entry (or an empty cell) in the current language gives null from GetTermTranslation.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public const string DataFile = "I2Languages";

		static List<string> languages;
		static Dictionary<string, string[]> terms;
		static string currentLanguage;

		public static string CurrentLanguage
		{
			get { Load(); return currentLanguage; }
			set
			{
				Load();
				if (!HasLanguage(value) || value == currentLanguage)
					return;
				currentLanguage = value;
				// The Localize components on screen take the new language at once.
				foreach (Localize l in Object.FindObjectsOfType(typeof(Localize)))
					l.OnLocalize();
			}
		}

		public static bool HasLanguage(string language)
		{
			Load();
			return language != null && languages.Contains(language);
		}

		public static string GetTermTranslation(string term)
		{
			Load();
			string[] row;
			int column = languages.IndexOf(currentLanguage);
			if (term == null || column < 0 || !terms.TryGetValue(term, out row) || column >= row.Length || row[column].Length == 0)
				return null;
			return row[column];
		}

		static void Load()
		{
			if (languages != null)
				return;
			languages = new List<string>();
			terms = new Dictionary<string, string[]>();
			TextAsset data = Resources.Load(DataFile, typeof(TextAsset)) as TextAsset;
			if (data == null)
			{
				Debug.LogError("LocalizationManager: no Resources/" + DataFile + ".csv");
				return;
			}
			List<List<string>> rows = ParseCsv(data.text);
			if (rows.Count == 0)
				return;
			for (int i = 1; i < rows[0].Count; i++)
				languages.Add(rows[0][i].Trim());
			for (int r = 1; r < rows.Count; r++)
			{
				List<string> row = rows[r];
				if (row.Count == 0 || row[0].Length == 0)
					continue;
				var translations = new string[languages.Count];
				for (int i = 0; i < translations.Length; i++)
					translations[i] = i + 1 < row.Count ? row[i + 1] : string.Empty;
				terms[row[0]] = translations;
			}
			currentLanguage = languages.Count > 0 ? languages[0] : null;
		}

		static List<List<string>> ParseCsv(string text)
		{
			var rows = new List<List<string>>();
			var row = new List<string>();
			var field = new StringBuilder();
			bool quoted = false, any = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
					else if (c == '"') quoted = false;
					else field.Append(c);
					continue;
				}
				if (c == '"') { quoted = true; any = true; }
				else if (c == ',') { row.Add(field.ToString()); field.Clear(); any = true; }
				else if (c == '\n' || c == '\r')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
					if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
					row = new List<string>(); field.Clear(); any = false;
				}
				else { field.Append(c); any = true; }
			}
			if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
			return rows;
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static catalogue of playable characters, read from Resources/CharacterDatabase and then each
/// "characters" bundle; each Character reads its own progress from PlayerPrefs. A character's
/// index is its place in the file order. The skill texts come from
/// Resources/CharacterSkillDatabase, indexed by skill id (0 is no skill).
/// </summary>
public class CharacterDatabase : Database
{
	/// <summary>
	/// Character reads columns 0 to 17, so shorter rows are skipped.
	/// </summary>
	private const int NUM_COLUMNS = 18;

	public static CharacterDatabase instance;

	public static List<string> skills = new List<string>();

	private static List<Character> items = new List<Character>();
	private static List<string> characterBundles = new List<string>();

	protected override List<string> bundles { get { return characterBundles; } }
	protected override string filenameDatabase { get { return Constants.FILENAME_CHARACTER_DB; } }

	public static int itemsTotal { get { return items.Count; } }

	public static List<Character> ownedCharacters
	{
		get { return items.FindAll(c => c.owned); }
	}

	/// <summary>
	/// The highest level among owned characters; 1 when none is owned.
	/// </summary>
	public static int highestCharactersLevel
	{
		get
		{
			int highest = 1;
			foreach (Character c in ownedCharacters)
				highest = Mathf.Max(highest, c.level);
			return highest;
		}
	}

	/// <summary>
	/// Each character's string in id order; unowned ones add nothing.
	/// </summary>
	public static string validateChecksumStr
	{
		get
		{
			List<Character> sorted = new List<Character>(items);
			sorted.Sort((a, b) => a.id.CompareTo(b.id));
			string str = string.Empty;
			foreach (Character c in sorted)
				str += c.validateChecksumStr;
			return str;
		}
	}

	/// <summary>
	/// Skill texts are read first, since a character's skill strings index into them.
	/// </summary>
	protected override void Awake()
	{
		instance = this;
		ReadSkills(Resources.Load(Constants.FILENAME_CHARACTER_SKILL_DB) as TextAsset);
		base.Awake();
	}

	private static void ReadSkills(TextAsset csv)
	{
		skills.Clear();
		if (csv == null)
			return;

		string[] rows = CSVHelper.SplitCsvToRows(csv);
		for (int i = 1; i < rows.Length; i++)
		{
			string[] cols = CSVHelper.SplitCsvRow(rows[i]);
			if (cols.Length < 2)
				continue;

			int id = CSVHelper.GetInt(cols[0], -1);
			if (id < 0)
				continue;
			while (skills.Count <= id)
				skills.Add(string.Empty);
			skills[id] = cols[1];
		}
	}

	protected override void ReadDatabaseColumn(string[] cols, string bundleName = "")
	{
		if (cols.Length < NUM_COLUMNS)
			return;

		Character newItem = new Character(cols);
		Character oldItem = GetItem(newItem.id);
		if (oldItem != null)
		{
			oldItem.CloneFrom(newItem);
		}
		else
		{
			newItem.index = items.Count;
			items.Add(newItem);
		}
	}

	public static void AddBundle(string bundleName)
	{
		if (!characterBundles.Contains(bundleName))
			characterBundles.Add(bundleName);
	}

	public static List<Character> GetItems()
	{
		return new List<Character>(items);
	}

	public static Character GetItem(int id)
	{
		return items.Find(c => c.id == id);
	}

	public static Character GetItemByIndex(int index)
	{
		return index >= 0 && index < items.Count ? items[index] : null;
	}

	/// <summary>
	/// Takes the server's list as the truth: listed characters get its progress, the others lose
	/// theirs (the first character stays owned). Everything is saved.
	/// </summary>
	public static void Write(ServerCharacter[] serverCharacters)
	{
		foreach (Character c in items)
		{
			bool listed = false;
			if (serverCharacters != null)
			{
				foreach (ServerCharacter sc in serverCharacters)
				{
					if (sc.id == c.id)
					{
						c.Set(sc);
						listed = true;
						break;
					}
				}
			}

			if (!listed)
			{
				c.Reset();
				c.owned = (c.id == 1);
				c.Write();
			}
		}
	}

	/// <summary>
	/// Looks in the "characters" bundle first, then each registered bundle; null if none has it.
	/// </summary>
	public static Texture GetIconTexture(string iconTextureName)
	{
		Texture loadedTexture = AssetBundleManager.LoadTexture(Constants.BUNDLE_CHARACTERS, iconTextureName, true);
		if (loadedTexture != null)
			return loadedTexture;

		foreach (string bundle in characterBundles)
		{
			loadedTexture = AssetBundleManager.LoadTexture(bundle, iconTextureName, true);
			if (loadedTexture != null)
				return loadedTexture;
		}
		return null;
	}

	public static Sprite GetIconSprite(string iconSpriteName)
	{
		Sprite loadedSprite = AssetBundleManager.LoadSprite(Constants.BUNDLE_CHARACTERS, iconSpriteName, true);
		if (loadedSprite != null)
			return loadedSprite;

		foreach (string bundle in characterBundles)
		{
			loadedSprite = AssetBundleManager.LoadSprite(bundle, iconSpriteName, true);
			if (loadedSprite != null)
				return loadedSprite;
		}
		return null;
	}

	/// <summary>
	/// Bundles are kept, so a reload reads them again.
	/// </summary>
	public static void StaticReset()
	{
		items.Clear();
		skills.Clear();
	}
}

using UnityEngine;

/// <summary>
/// Holds which character is played and keeps one body for every character under this object.
/// The active index is saved under "ActiveCharacterIndex" once ResetCharacter finds the character
/// owned; an unowned choice (a shop preview) falls back to the saved one. While a character is
/// tried (tryCharacterIndex above 0), it is played without being owned.
/// </summary>
public class CharacterManager : MonoBehaviour {
	private const string KEY_ACTIVE_CHARACTER_INDEX = "ActiveCharacterIndex";
	/// <summary>
	/// Characters that drive rather than walk, so no footsteps play.
	/// </summary>
	private static readonly string[] NO_STEP_AUDIO_CHARACTERS = { "Turbo RV" };

	public static CharacterManager instance;
	public static int tryCharacterIndex = 0;

	/// <summary>
	/// One body prefab per character index; missing ones are loaded from the "characters" bundle
	/// by the character's prefab name in Start.
	/// </summary>
	public GameObject[] characterPrefabs;
	public bool debugMode;

	private static int _activeIndex = -1;

	public static int activeIndex
	{
		get
		{
			if (_activeIndex < 0)
				_activeIndex = PlayerPrefs.GetInt(KEY_ACTIVE_CHARACTER_INDEX, 0);
			return _activeIndex;
		}
		set { _activeIndex = value; }
	}

	/// <summary>
	/// The tried character while a try runs, else the chosen one; an index out of range gives the
	/// first character.
	/// </summary>
	public static Character activeCharacter
	{
		get
		{
			Character c = CharacterDatabase.GetItemByIndex(tryCharacterIndex > 0 ? tryCharacterIndex : activeIndex);
			return c != null ? c : CharacterDatabase.GetItemByIndex(0);
		}
	}

	public static int activeCharacterId { get { return activeCharacter.id; } }
	public static string activeCharacterName { get { return activeCharacter.name; } }
	public static int activeCharacterLevel { get { return activeCharacter.level; } }
	public static int activeCharacterExp { get { return activeCharacter.exp; } }
	public static int activeCharacterCurrentExp { get { return activeCharacter.exp; } }
	public static int activeCharacterNextLevelExp { get { return activeCharacter.nextLevelExp; } }
	public static bool activeCharacterReachedMaxLevel { get { return activeCharacter.reachedMaxLevel; } }
	public static bool activeCharacterOwned { get { return tryCharacterIndex > 0 || activeCharacter.owned; } }

	public static int activeCharacterPowerupHP { get { return activeCharacter.powerupHP; } }
	public static int activeCharacterPowerupMP { get { return activeCharacter.powerupMP; } }
	public static int activeCharacterPowerupCandy { get { return activeCharacter.powerupCandy; } }
	public static int activeCharacterPowerupMilk { get { return activeCharacter.powerupMilk; } }

	public static int activeCharacterJumpCounterBuff { get { return activeCharacter.jumpCounterBuff; } }
	public static int activeCharacterDefBuff { get { return activeCharacter.defBuff; } }
	public static int activeRainbowBuff { get { return activeCharacter.rainbowBuff; } }
	public static int activeCharacterHpBuff { get { return activeCharacter.hpBuff; } }
	public static int activeCharacterMpBuff { get { return activeCharacter.mpBuff; } }
	public static int activeCharacterMilkBuff { get { return activeCharacter.milkBuff; } }
	public static float activeCharacterSpeedBuff { get { return activeCharacter.speedBuff; } }
	public static float activeCharacterSharkSaveBuff { get { return activeCharacter.sharkSaveBuff; } }

	public static bool activeCharacterHasStepAudio
	{
		get { return System.Array.IndexOf(NO_STEP_AUDIO_CHARACTERS, activeCharacter.name) < 0; }
	}

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Bodies are made here, after the databases have read their files in Awake.
	/// </summary>
	void Start()
	{
		int total = CharacterDatabase.itemsTotal;
		GameObject[] prefabs = new GameObject[total];
		for (int i = 0; i < total; i++)
		{
			if (characterPrefabs != null && i < characterPrefabs.Length && characterPrefabs[i] != null)
				prefabs[i] = characterPrefabs[i];
			else
				prefabs[i] = AssetBundleManager.LoadPrefab(Constants.BUNDLE_CHARACTERS, CharacterDatabase.GetItemByIndex(i).prefabName);
		}
		characterPrefabs = prefabs;

		foreach (Character c in CharacterDatabase.GetItems())
		{
			if (c.gameObject != null)
				continue;

			c.gameObject = InitializeCharacter(c.index);
			if (c.gameObject == null)
				continue;

			c.clothingChanger = c.gameObject.GetComponent<ClothingChanger>();
			if (c.clothingChanger != null)
				c.clothingChanger.character = c;
			c.gameObject.SetActive(false);
		}

		ResetCharacter();
	}

	/// <summary>
	/// A new body of that character, under this object; null without a prefab.
	/// </summary>
	public static GameObject InitializeCharacter(int index)
	{
		GameObject prefab = (instance != null && instance.characterPrefabs != null && index >= 0 && index < instance.characterPrefabs.Length)
			? instance.characterPrefabs[index] : null;
		if (prefab == null)
		{
			Character c = CharacterDatabase.GetItemByIndex(index);
			if (c != null)
				prefab = AssetBundleManager.LoadPrefab(Constants.BUNDLE_CHARACTERS, c.prefabName);
		}
		if (prefab == null)
		{
			Debug.LogWarning("CharacterManager:InitializeCharacter - no prefab for index " + index);
			return null;
		}

		GameObject go = Instantiate(prefab) as GameObject;
		go.name = prefab.name;
		if (instance != null)
		{
			go.transform.parent = instance.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
		}
		return go;
	}

	/// <summary>
	/// Settles the active character and shows its body: an unowned choice goes back to the saved
	/// one (or the first character), an owned one is saved. The active body is shown; when it
	/// changes, it takes over ClothingChanger.instance and wears the saved outfit. The other bodies
	/// go back under this object, hidden.
	/// </summary>
	public static void ResetCharacter()
	{
		if (tryCharacterIndex <= 0)
		{
			Character chosen = CharacterDatabase.GetItemByIndex(activeIndex);
			if (chosen != null && chosen.owned)
			{
				PlayerPrefs.SetInt(KEY_ACTIVE_CHARACTER_INDEX, activeIndex);
			}
			else
			{
				int saved = PlayerPrefs.GetInt(KEY_ACTIVE_CHARACTER_INDEX, 0);
				Character savedCharacter = CharacterDatabase.GetItemByIndex(saved);
				activeIndex = (savedCharacter != null && savedCharacter.owned) ? saved : 0;
			}
		}

		if (instance != null && instance.debugMode) Debug.Log("CharacterManager:ResetCharacter() >> " + activeCharacter);

		Character active = activeCharacter;
		if (active == null)
			return;

		foreach (Character c in CharacterDatabase.GetItems())
		{
			if (c.clothingChanger == null || c == active)
				continue;
			c.clothingChanger.ParentToBoyHolderInRoot();
			c.gameObject.SetActive(false);
		}

		if (active.clothingChanger == null)
			return;

		active.gameObject.SetActive(true);
		if (ClothingChanger.instance != active.clothingChanger)
		{
			ClothingChanger.instance = active.clothingChanger;
			active.clothingChanger.Reset(ShopItemType.None, true, false);
		}
	}

	/// <summary>
	/// Shows or hides the bodies resting under this object; only the active one is ever shown.
	/// </summary>
	public static void ToggleRootCharacters(bool isShown = true)
	{
		if (instance == null)
			return;

		Character active = activeCharacter;
		foreach (Character c in CharacterDatabase.GetItems())
		{
			if (c.gameObject == null || c.gameObject.transform.parent != instance.transform)
				continue;
			c.gameObject.SetActive(isShown && c == active);
		}
	}

	/// <summary>
	/// Makes the character owned and the active one, as after buying it.
	/// </summary>
	public static void ObtainCharacter(Character character)
	{
		character.owned = true;
		character.Write();
		activeIndex = character.index;
		ResetCharacter();
	}

	/// <summary>
	/// Raises the active character straight to the max level, as bought.
	/// </summary>
	public static void LevelUpMax()
	{
		Character c = activeCharacter;
		if (c.reachedMaxLevel)
			return;

		c.level = CharacterLevelDatabase.maxLevel;
		c.exp = 0;
		c.DoLevelUp();
		c.Write();
	}

	/// <summary>
	/// The last allowed jump starts the active character's jump skills (gliding).
	/// </summary>
	public static void DoSkill()
	{
		activeCharacter.ToggleCharacterSkills(true);
	}

	public static void DoChangeWorldSkill(float duration = -1)
	{
		activeCharacter.DoChangeWorldSkill(duration);
	}

	public static void ShowActiveCharacterNoOwnedWarning()
	{
		UIConfirm.Show(UIConfirm.Type.Normal, StringHelper.Localize("Locked"),
			StringHelper.Localize("You don't own {0} yet. Get {0} in the shop, or pick another character.", activeCharacter.firstNameLocalized));
	}

	/// <summary>
	/// Ends a try: the chosen character is played again.
	/// </summary>
	public void EndTryCharacter()
	{
		if (tryCharacterIndex <= 0)
			return;

		tryCharacterIndex = 0;
		ResetCharacter();
	}

	public static void StaticReset()
	{
		_activeIndex = -1;
		tryCharacterIndex = 0;
	}
}

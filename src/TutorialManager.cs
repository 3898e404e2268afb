using UnityEngine;

/// <summary>
/// Decides which tutorial runs. Each tutorial of the table is a prefab of TutorialInstance pages in
/// the "tutorials" bundle; it is shown once, when the player is on its screen and has cleared its
/// stage, and is kept as done in PlayerPrefs when its last page ends. One tutorial runs at a time.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	public const string KEY_TUTORIAL_DONE = "TutorialDone";

	/// <summary>
	/// One tutorial: its server id (tutorials_id), its prefab, the screen it shows on, the stage
	/// (server id) that must be cleared first and the coins its money page gives.
	/// </summary>
	public class TutorialInfo
	{
		public int id;
		public string name;
		public CurrentGameState state;
		public int requiredStage;
		public int getCoinAmount;

		public TutorialInfo(int id, string name, CurrentGameState state, int requiredStage, int getCoinAmount)
		{
			this.id = id;
			this.name = name;
			this.state = state;
			this.requiredStage = requiredStage;
			this.getCoinAmount = getCoinAmount;
		}

		public bool isDone
		{
			get { return PlayerPrefs.GetInt(KEY_TUTORIAL_DONE + id, 0) > 0; }
		}
	}

	private const int ID_COLLECT_MONEY = 1;
	private const int ID_BUY_CARD = 2;
	private const int ID_EQUIP_CARD = 3;
	private const int ID_UPGRADE_CARD = 4;
	private const int ID_ENDING_PANEL = 5;
	private const int ID_LOTTERY = 6;
	private const int ID_WORLD_SWITCH = 7;
	private const int ID_ENDLESS = 8;
	private const int ID_HAPPILON = 9;
	private const int ID_MILK_BOTTLE = 10;

	/// <summary>
	/// In the order they are offered.
	/// </summary>
	private static readonly TutorialInfo[] tutorials = new TutorialInfo[]
	{
		new TutorialInfo(ID_COLLECT_MONEY, "Tutorial_CollectMoney", CurrentGameState.MainMenu, 1, 300),
		new TutorialInfo(ID_BUY_CARD, "Tutorial_BuyCard", CurrentGameState.MainMenu, 1, 0),
		new TutorialInfo(ID_EQUIP_CARD, "Tutorial_EquipCard", CurrentGameState.MainMenu, 4, 0),
		new TutorialInfo(ID_ENDING_PANEL, "Tutorial_EndingPanel", CurrentGameState.Ending, 1, 0),
		new TutorialInfo(ID_UPGRADE_CARD, "Tutorial_UpgradeCard", CurrentGameState.MainMenu, 4, 0),
		new TutorialInfo(ID_LOTTERY, "Tutorial_Lottery", CurrentGameState.MainMenu, 2, 0),
		new TutorialInfo(ID_WORLD_SWITCH, "Tutorial_WorldSwitch", CurrentGameState.MainMenu, 3, 0),
		new TutorialInfo(ID_ENDLESS, "Tutorial_Endless", CurrentGameState.MainMenu, 6, 0),
		new TutorialInfo(ID_HAPPILON, "Tutorial_Happilon", CurrentGameState.Game, -1, 0),
		new TutorialInfo(ID_MILK_BOTTLE, "Tutorial_MilkBottle", CurrentGameState.Game, -1, 0),
	};

	public static TutorialManager instance;

	public static TutorialInfo currentTutorial;
	/// <summary>
	/// Set while the level-up stats wait to be shown on the menu; no tutorial starts meanwhile.
	/// </summary>
	public static bool isWaitingLevelUp = false;

	public bool debugMode = false;

	private GameObject currentTutorialGO;

	public static bool hasTutorialActive
	{
		get { return currentTutorial != null && instance != null && instance.currentTutorialGO != null; }
	}

	public static bool isEndlessTutorialRunning
	{
		get { return IsRunning(ID_ENDLESS); }
	}

	public static bool isBuyCardTutorialRunning
	{
		get { return IsRunning(ID_BUY_CARD); }
	}

	public static bool isCardRelatingTutorialRunning
	{
		get { return IsRunning(ID_BUY_CARD) || IsRunning(ID_EQUIP_CARD) || IsRunning(ID_UPGRADE_CARD); }
	}

	void Awake()
	{
		instance = this;
	}

	private static bool IsRunning(int id)
	{
		return hasTutorialActive && currentTutorial.id == id;
	}

	private static TutorialInfo GetTutorial(int id)
	{
		foreach (TutorialInfo t in tutorials)
		{
			if (t.id == id)
				return t;
		}
		return null;
	}

	#region Showing
	public static void CheckShowTutorialOnMainMenu()
	{
		CheckShowTutorial(CurrentGameState.MainMenu);
	}

	public static void CheckShowTutorialOnEndingPanel()
	{
		CheckShowTutorial(CurrentGameState.Ending);
	}

	/// <summary>
	/// Starts the first tutorial of that screen that is not done and whose stage is cleared.
	/// </summary>
	private static void CheckShowTutorial(CurrentGameState state)
	{
		if (instance == null || hasTutorialActive || isWaitingLevelUp)
			return;
		int clearedStage = StageManager.latestUnlockedStageServerId;
		foreach (TutorialInfo t in tutorials)
		{
			if (t.state != state || t.isDone || clearedStage < t.requiredStage)
				continue;
			if (instance.Show(t, null))
				return;
		}
	}

	public static void ShowHappilionTutorialAt(GameObject go)
	{
		TutorialInfo t = GetTutorial(ID_HAPPILON);
		if (instance == null || hasTutorialActive || t.isDone || go == null)
			return;
		instance.Show(t, go);
	}

	public static void ShowMilkBottleInGameTutorialAt(Vector3 pos)
	{
		TutorialInfo t = GetTutorial(ID_MILK_BOTTLE);
		if (instance == null || hasTutorialActive || t.isDone)
			return;
		if (instance.Show(t, null))
			instance.currentTutorialGO.transform.position = pos;
	}

	private bool Show(TutorialInfo t, GameObject parent)
	{
		if (debugMode)
			Debug.Log("TutorialManager:Show(" + t.name + ")");
		// A tutorial whose prefab has no pages is not started.
		GameObject prefab = AssetBundleManager.LoadPrefab("tutorials", t.name);
		if (prefab == null || prefab.GetComponents<TutorialInstance>().Length == 0)
			return false;
		TutorialInstance ti = TutorialInstance.CreateTutorialInstance(t.name, parent);
		if (ti == null)
		{
			Debug.LogWarning("TutorialManager:Show - Tutorial " + t.name + " could not be created.");
			return false;
		}
		currentTutorial = t;
		currentTutorialGO = ti.gameObject;
		return true;
	}
	#endregion

	#region Running
	public static void SetTriggerEvent(TutorialTriggerEvent triggerEvent)
	{
		if (TutorialInstance.currentInstance != null)
			TutorialInstance.currentInstance.currentTrigger = triggerEvent;
	}

	public static void SetEndTriggerEvent(TutorialEndTriggerEvent endTriggerEvent)
	{
		if (TutorialInstance.currentInstance != null)
			TutorialInstance.currentInstance.currentEndTrigger = endTriggerEvent;
	}

	/// <summary>
	/// The last page of the running tutorial ended: it is done for good, and the next tutorial of
	/// this screen may start.
	/// </summary>
	public void TutorialDone()
	{
		if (currentTutorial == null)
			return;
		TutorialInfo done = currentTutorial;
		if (debugMode)
			Debug.Log("TutorialManager:TutorialDone(" + done.name + ")");
		PlayerPrefs.SetInt(KEY_TUTORIAL_DONE + done.id, 1);
		GameAnalytics.FinishTutorialEvent(done.id, done.name);
		DestoryCurrentTutorialGO();
		if (done.state == GameState.state)
			CheckShowTutorial(done.state);
	}

	/// <summary>
	/// Removes the running tutorial without marking it done, so it is offered again.
	/// </summary>
	public void DestoryCurrentTutorialGO()
	{
		if (currentTutorialGO != null)
			Destroy(currentTutorialGO);
		currentTutorialGO = null;
		currentTutorial = null;
	}

	/// <summary>
	/// The card the buy-card tutorial gives: the third card of the set of the colour picked in the
	/// intro; -1 if it is not in the card database.
	/// </summary>
	public static int GetTutorialCardByPlayerColor()
	{
		string[] cardsSet = GameManager.GetCardsSetByColor();
		if (cardsSet.Length < 3)
			return -1;
		CardBaseItem item = CardDatabase.GetItem(cardsSet[2]);
		return item != null ? item.id : -1;
	}
	#endregion
}

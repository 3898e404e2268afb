using UnityEngine;

/// <summary>
/// Runs the quests in a game: while a run has a quest armed (the stage quest on a quest stage, the
/// endless quest in endless mode), every SPAWN_DISTANCE meters its item may appear ahead of the
/// player with the quest's chance. Items picked up count into the quest, which is saved and posted
/// when the round ends.
/// </summary>
public class QuestManager : MonoBehaviour
{
	private const int SPAWN_DISTANCE = 100;
	private const float SPAWN_AHEAD = 300f;
	private const float SPAWN_HEIGHT = 40f;
	/// <summary>
	/// Server id of the last tutorial stage; stage quests start once it is cleared.
	/// </summary>
	private const int LAST_TUTORIAL_STAGE_SERVER_ID = 3;

	public static QuestManager instance;

	public bool debugMode = false;
	/// <summary>
	/// Set once Quest has read the stored quest stages, so later calls reroll instead.
	/// </summary>
	[HideInInspector]
	public bool hasLoadQuestStage = false;

	private static Quest activeQuest;
	private static int numCollectedThisRound;
	private static int nextSpawnDistance;

	public static bool canActivateStageQuest
	{
		get { return StageManager.latestUnlockedStageServerId >= LAST_TUTORIAL_STAGE_SERVER_ID; }
	}

	public static bool isStageQuestReady
	{
		get { return QuestDatabase.hasStageQuest && canActivateStageQuest; }
	}

	public static bool isAllQuestsReady
	{
		get { return QuestDatabase.hasStageQuest && QuestDatabase.hasEndlessQuest; }
	}

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if (activeQuest == null || GameState.state != CurrentGameState.Game || MainCharacter.ss == null)
			return;
		int distance = MainCharacter.ss.distance;
		if (distance < nextSpawnDistance)
			return;
		nextSpawnDistance = distance + SPAWN_DISTANCE;
		if (Random.value < activeQuest.rate)
		{
			if (debugMode)
				Debug.Log("QuestManager:Update - Spawn " + activeQuest.questItem.name + " at " + distance + "m.");
			ObjectsGenerator.GenerateQuestItem(MainCharacter.tf.position + new Vector3(SPAWN_AHEAD, SPAWN_HEIGHT, 0f), activeQuest.questItem);
		}
	}

	private static void Arm(Quest quest)
	{
		activeQuest = quest;
		numCollectedThisRound = 0;
		nextSpawnDistance = SPAWN_DISTANCE;
	}

	/// <summary>
	/// A quest stage starts: its run spawns the stage quest's item.
	/// </summary>
	public static void SetQuestLoot()
	{
		Arm(QuestDatabase.stageQuest);
	}

	public static void ResetQuestLoot()
	{
		if (activeQuest != null && activeQuest == QuestDatabase.stageQuest)
			activeQuest = null;
	}

	/// <summary>
	/// An endless run starts: it spawns the endless quest's item, and its mission icon shows how
	/// many the quest has collected.
	/// </summary>
	public static void SetEndlessQuestNumCollected()
	{
		Arm(QuestDatabase.endlessQuest);
		UIMissionController.UpdateMissionProgress(MissionExcuteKeyword.CollectItems, QuestDatabase.numEndlessQuestCollectItems);
	}

	public static void CollectQuestItem(QuestItem item)
	{
		item.amount++;
		numCollectedThisRound++;
		UIGamePlay.FeedGamePlayText(StringHelper.Localize("{0} collected!", StringHelper.Localize(item.name)));
		if (activeQuest == QuestDatabase.endlessQuest)
			UIMissionController.UpdateMissionProgress(MissionExcuteKeyword.CollectItems, item.amount);
	}

	/// <summary>
	/// The round is over: what was collected is saved and posted, and nothing more spawns.
	/// </summary>
	public static void OnStageComplete()
	{
		if (activeQuest != null && numCollectedThisRound > 0)
		{
			QuestDatabase.Write();
			if (ServerManager.instance != null)
				ServerManager.StartPostQuestProgress(activeQuest);
		}
		activeQuest = null;
		numCollectedThisRound = 0;
	}

	/// <summary>
	/// Id of the quest stage on that planet, or Vector3.zero if it has none.
	/// </summary>
	public static Vector3 GetQuestStageIdOnPlanet(UIPlanet planet)
	{
		if (planet == null || PlanetController.instance == null)
			return Vector3.zero;
		int index = PlanetController.instance.GetPlanetIndexInUnlockedPlanetList(planet);
		if (index < 0 || index >= Quest.stages.Count || Quest.stages[index] == null)
			return Vector3.zero;
		return Quest.stages[index].id;
	}
}

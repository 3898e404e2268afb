using System.Linq;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary> Stage mode manager 
/// Initialize in Menu scene.
/// </summary>
public class StageManager : MonoBehaviour
{

	public static StageManager instance;

	#region Serialize switches, Properties, Fields
	///Single player mode, from serverID 1 to lastStoryStageServerId
	public static int lastStoryStageServerId = 1;

	// Checks
	public static Stage latestUnlockedStage; // Latest cleared Stage
	/// <summary>
	/// Start resets this to null and only fills it a frame later in Start, so it can be null even
	/// when stages exist.
	/// </summary>
	public static Stage currentStage; // Current selected/playing Stage
	/// <summary>
	/// Set only in Start after both reads; UIStageButton.stage returns null and its Update waits
	/// until this is true.
	/// </summary>
	public static bool isReady; // If StageManager started and readed prevstage and currstage
	public bool debugMode;

	// Run-time stage generation
	[HideInInspector]
    public bool hasRandomEvent;
	[HideInInspector]
    public int randomEventDistance;
	[HideInInspector]
    public string randomEvent = "Blackhole";
    /// <summary>
    /// Compared with Random.value in SetRandomEventThisStage, so about 30 percent of selections get
    /// an event.
    /// </summary>
    private const float RATE_RANDOM_EVENT = 0.3f;    

	#region Keys & LocalData

	// Keys
	private const string KEY_STAGE_CURRENT_SERVER_ID = "StageCurrentServerID";
	/// <summary>
	/// Holds the server id of the latest cleared stage; 0 or missing means nothing cleared yet.
	/// </summary>
	private const string KEY_STAGE_LATEST_SERVER_ID = "StageLatestFinishServerID";
	// The cleared stage to daily REST server
	private const string KEY_LOCAL_STAGE_COMPLETE = "LocalStageComplete";
	private const string KEY_STAR_COUNT = "StageStartCount";
	private const string KEY_STRONGER_MONSTER_ALARM_ACTIVATED_STAGE = "StrongerMonsterAlarmActivatedStage";

	/// <summary >Getter & Getter for PlayerPref. Array of cleared stages, synced to server when connect </summary>
	private static string[] _localStageCompleteStrArray;
	/// <summary>
	/// Lazily loaded from PlayerPrefs once; the setter writes straight through, so assign a new
	/// array rather than mutating elements.
	/// </summary>
	public static string[] localStageCompleteStrArray {
		get {
			if (_localStageCompleteStrArray == null) {
				_localStageCompleteStrArray = PlayerPrefsX.GetStringArray(KEY_LOCAL_STAGE_COMPLETE);
			}
			return _localStageCompleteStrArray;
		}
		set {
			_localStageCompleteStrArray = value;
			PlayerPrefsX.SetStringArray(KEY_LOCAL_STAGE_COMPLETE, value);
		}
	}

	/// <summary>
	/// Whether the player already cleared all stages.
	/// </summary>
	public static bool isAllStagesCleared {
		get {
			if (!isReady) {
                Debug.LogWarning("StageManager:isAllStagesCleared - trying to access last stage before manager ready, please check.");
			}
            // True only at exactly lastStoryStageServerId, which defaults to 1 until something
            // sets it.
            return latestUnlockedStage != null && latestUnlockedStage.serverId == lastStoryStageServerId;
		}
	}

	/// <summary>
	/// Check if stage map just changed to stage two. For UI tutorial.
	/// </summary>
	public static bool isNewStageStageTwo {
		get {
			if (StageDatabase.stageIds.Count > 0 && latestUnlockedStage != null) {
				return latestUnlockedStage.id == StageDatabase.stageIds [0];
			} else {
				return false;
			}
		}
	}

	/// <summary>Check if stage map just changed to stage three. For UI tutorial</summary>
	public static bool isLatestCleardStageActivateStageQuest {
		get {
			// If Stages are loaded
			if (StageDatabase.stageIds.Count > 0 && latestUnlockedStage != null) {
				// Server id 3 is the last tutorial stage, matching hasNotClearedTutorialStages.
				return latestUnlockedStage.serverId == 3;
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// Check if this player already cleared a stage.
	/// </summary>
	public static bool hasClearedAnyStage {
        get {
			if (StageDatabase.stageIds.Count > 0) {
				// A zero id stands for no real stage here.
				return latestUnlockedStage != null && latestUnlockedStage.id != Vector3.zero;
			} else {
				return false;
			}
		}
	}

	public static Stage prevPlayedStage {
		get {
			if(currentStage != null)
			{
				// Server ids start at 1, so stage 1 has no previous stage.
				if (currentStage.serverId <= 1) {
					return null;
				} else {
					return StageDatabase.GetStage (currentStage.serverId - 1);
				}
			} else {
				return null;
			}
		}
	}
	private static Stage prevStage {
		get {
			if (latestUnlockedStage != null) {
				if (latestUnlockedStage.serverId <= 1) {
					return null;
				} else {
					return StageDatabase.GetStage (latestUnlockedStage.serverId - 1);
				}
			} else {
				// Player havn't finisheded any stage, so no previous stage.
				return null;
			}
		}
	}

	private static Stage previouseStageOfCurrentStage {
		get {
			if(currentStage != null)
			{
				if (currentStage.serverId <= 1) {
					return null;
				} else {
					return StageDatabase.GetStage (currentStage.serverId - 1);
				}
			} else {
				return null;
			}
		}
	}

	/// <summary>
	/// Get Stage after latest cleared stage
	/// </summary>
	public static Stage newStage {
		get {
			// If current stage exists and latest stage has finished.
			if (latestUnlockedStage != null) {
				// Past the last story stage there is nothing new to unlock.
				if (latestUnlockedStage.serverId >= lastStoryStageServerId) {
					return null;
				} else {
					return StageDatabase.GetStage (latestUnlockedStage.serverId + 1);
				}
			} else {
				// Nothing cleared yet: the first stage is the new one, provided stages have
				// loaded.
				if (StageDatabase.stagesTotal <= 0) {
					return null;
				} else {
					return StageDatabase.GetStage (1);
				}
			}
		}
	}

	/// <summary>
	/// Get the server ID of latest unlocked stage from local.
	/// If player didn't cleared any stage, return -1.
	/// </summary>
	public static int latestUnlockedStageServerId {
		get {
			// -1 is the nothing-cleared value that the tutorial checks and
			// GetRandomCleardStageInPlanet compare against.
			if (latestUnlockedStage == null)
				return -1;
			return latestUnlockedStage.serverId;
		}
	}

	/// <summary>
	/// Get planetIndex of stage after current stage.
	/// Planet indexs starts from 0.
	/// </summary>
	public static int newPlanetIndex {
		get {
			if (newStage == null)
			{
				// If player havn't finisheded any stage, stage index will be 0.
				return 0; // By default
			}
			else {
				// Else (player cleared any stage) add 1.
				return (int)newStage.id.x;
			}
		}
	}

	/// <summary>
	/// Get the string to validate the game build to server.
	/// </summary>
	public static string validateChecksumStr {
		get {
			int latestStageSyncedInt = latestUnlockedStageServerId;
			// Nothing cleared gives just "|"; latest server id 5 gives "5|".
			return "" + 
				(latestStageSyncedInt > 0 ? latestStageSyncedInt.ToString () : String.Empty) + 
				"|";
		}
	}

	/// <summary>
	/// Get the world current selected stage is at.
	/// </summary>
	public string currPlayingWorld {
		get {
			return currentStage.world;
		}
	}

	/// <summary>
	/// Get the monsters array current selected stage is at.
	/// </summary>
	public string[] currPlayingMonsters {
		get {
			return currentStage.monsters;
		}
	}


	/// <summary>
	/// Check if stronger monster alarm should be showed.
	/// </summary>
	public bool doShowStrongerMonsterAlarm {
		get {
            if (debugMode)
            {
                Debug.Log (string.Format("StageManager::doShowStrongerMonsterAlarm >> Check prevStage id : {0}, currentStage id: {1}.", 
					previouseStageOfCurrentStage==null ? "null" : previouseStageOfCurrentStage.id.ToString(), 
					currentStage==null ? "null" : currentStage.id.ToString()));
            }

            if (debugMode==true) {
				if (previouseStageOfCurrentStage != null && currentStage != null) {
					Debug.Log(string.Format("StageManager::doShowStrongerMonsterAlarm >> preStage multiplier: {0}, currentStage multiplier: {1}, has activated this stage: {2}",
						previouseStageOfCurrentStage.monsterHpMultiplier, currentStage.monsterHpMultiplier, HasStrongerMonsterAlarmActivatedOnStage (currentStage.id).ToString ()));
				}
			}

			// Show only when the HP multiplier rises from the previous stage and the alarm was not
			// recorded for this stage yet.
			return previouseStageOfCurrentStage != null && currentStage != null 
				&& previouseStageOfCurrentStage.monsterHpMultiplier < currentStage.monsterHpMultiplier
				&& !HasStrongerMonsterAlarmActivatedOnStage(currentStage.id);
		}
	}

	/// <summary>
	/// Can current player unlcok endless mode mode.
	/// </summary>
	public bool canUnlcokEndless {
        get {
            // Clearing server id 6 unlocks endless mode.
            return UIWorldMap.isOnEndlessMenu || (latestUnlockedStageServerId >= 6);
        }
	}

	/// <summary>
	/// Sum the stars of all cleared stages.
	/// </summary>
	public int starSum {
		get {
			if (latestUnlockedStage == null) {
				return 0;
			} else {
				int startSum = 0;
				// Walks every stage from 1 to the latest cleared; each must exist in StageDatabase
				// or this throws.
				for(int i = 1; i <= latestUnlockedStage.serverId; i ++) {
					startSum += StageDatabase.GetStage(i).starCount;
				}
				return startSum;
			}
		}
	}

	/// <summary>
	/// Whether in tutorial mode.
	/// In tutorial mode player will be guided by hints and have double embolden.
	/// </summary>
	public bool hasNotClearedTutorialStages {
		get {
            // Ids 1 to 3 are tutorial stages; -1 (nothing cleared) also counts as tutorial.
            return latestUnlockedStageServerId < 3;
		}
	}

	/// <summary>
	/// Is in tutorial mode.
	/// In tutorial mode player will not lose coins.
	/// </summary>
	public bool isOnSecondeTutorialDone {
		get {
            return latestUnlockedStageServerId == 2;
		}
	}

	/// <summary>
	/// Is in tutorial mode.
	/// In tutorial mode player will not lose coins.
	/// </summary>
	public bool isFirstTwoStageDone {
		get {
            return latestUnlockedStageServerId >= 2;
		}
	}

	/// <summary>
	/// Determine if is playing first tutorial stage for hints UI.
	/// Check if current stage is first stage and we have not cleared it yet.
	/// </summary>
	public bool isFirstTutorialStage{
		get {
            return latestUnlockedStageServerId == -1;
		}
	}

	/// <summary>
	/// Determine if is playing first two stages for tutorial.
	/// Check if current stage serverID is 1.
	/// </summary>
	public bool isTutorialStageLevel {
		get {
			if (currentStage == null) {
				return false;
			}

			// Covers all three tutorial stages, not just the first.
			return currentStage.serverId <= 3;
		}
	}

	public bool isTutorialStageLevelTwo {
		get {
			if (currentStage == null) {
				return false;
			}

			return currentStage.serverId == 2;
		}
	}

	public bool isTutorialStageLevelOne {
		get {
			if (currentStage == null) {
				return false;
			}

			return currentStage.serverId == 1;
		}
	}
	#endregion
	#endregion

	#region Unity iOS methods

	private void Awake()
	{
		instance = this;
		// Subscribed each Awake and never removed, so each new instance adds another handler.
		NetworkManager.connectedInternetEvent += SyncLocalStageComplete;

		isReady = false;
		latestUnlockedStage = null;
		// Cleared here and only set in Start; anything reading these before Start sees null.
		currentStage = null;
	}

	private IEnumerator Start()
	{
		// Hide new land on title screen
		if (GameObject.Find("NextLand")) {
			GameObject.Find("NextLand").SetActive(false);
		}
        
		// Delay 1 frame for position compensator, need to be cancelled in active scripts.
		yield return null;

		// Start checking
		ReadLatestStage();
		// Latest must be read first; newStage and the passed loop below depend on it.
		ReadCurrentStage();

        // Ready to start
        isReady = true;
        
		// Initialize new stage flag
		if (newStage != null) {
            newStage.isCurrent = true;
		}

		// Initialize passed stage
		if (latestUnlockedStage != null) {
            // Marks every stage up to the latest cleared as passed, so stages must be contiguous
            // from 1.
            for (int i = 1; i <= latestUnlockedStage.serverId; i ++) {
                StageDatabase.GetStage(i).isPassed = true;
			}
		}
	}
	#endregion

	#region Methods

	#region Reading & writing

    /// <summary>
    /// Read current stage id from player prefs.
    /// </summary>
    private void ReadCurrentStage() {
        int currentStageServerId = PlayerPrefs.GetInt(KEY_STAGE_CURRENT_SERVER_ID, 0);
        if (currentStageServerId == 0) {
            // No saved selection and no stages loaded: leave current null rather than pick stage
            // 1.
            if (StageDatabase.stagesTotal == 0) {
                // Server is not ready, cancel
                currentStage = null;
                return;
            } else {
                // New player, select the first stage as current
                currentStageServerId = 1;
			}
        }

        currentStage = StageDatabase.GetStage(currentStageServerId);
    }

    /// <summary>
    /// Write current stage id to player prefs.
    /// </summary>
    public static void WriteCurrentStage() {
        // Throws if currentStage is null.
        PlayerPrefs.SetInt(KEY_STAGE_CURRENT_SERVER_ID, currentStage.serverId);
    }

    /// <summary>
    /// Read latest cleared stage id from player prefs.
    /// </summary>
    private void ReadLatestStage() {
        int latestStage = PlayerPrefs.GetInt(KEY_STAGE_LATEST_SERVER_ID, 0);
        if (latestStage <= 0) {
            latestUnlockedStage = null;
        } else {
            latestUnlockedStage = StageDatabase.GetStage(latestStage);
        }
    }
    /// <summary>
    /// Write latest cleared stage id to player prefs.
    /// </summary>
    public static void WriteLatestStage() {
        if (latestUnlockedStage != null) {
            PlayerPrefs.SetInt(KEY_STAGE_LATEST_SERVER_ID, latestUnlockedStage.serverId);
        } else {
            // Nothing cleared deletes the key so a later read returns 0.
            PlayerPrefs.DeleteKey(KEY_STAGE_LATEST_SERVER_ID);
        }
    }

	/// <summary>
	/// Swicth active stage in stage manager
	/// </summary>
	public void SwitchStage () {
		if (debugMode) {
            Debug.Log ("StageManager:SwitchStage()");
		}
		// If current stage exists
		if (currentStage != null) {
            // Event index restarts for each stage switch.
            ObjectsGeneratorStageMode.instance.eventIndex = 0;
            
			// Check if there already has initialized lands
			if (prevStage == null || prevStage.world != currentStage.world || !GameObject.Find ("NextLand")) {
				// Check if lands has not initialized yet
				if (!LandsGeneratorStageMode.instance.inited) {
					LandsGeneratorStageMode.instance.Initialize ();
				} else {
					LandsGeneratorStageMode.instance.ChangeWorld (currentStage.world, true);
				}
			}
		}
	}

	public static void SelectStage (Vector3 id) {
        if (instance.debugMode) {
            Debug.Log ("StageManager:SelectStage(" + id + ")");
        }
		// Select it
		currentStage = StageDatabase.stages [id];
		// Write to local
		WriteCurrentStage ();
		// Generate random event for this stage
		instance.SetRandomEventThisStage ();
	}

	/// <summary>
	/// Resolves the name to a stage id vector and goes through the same write and random-event
	/// steps.
	/// </summary>
	public static void SelectStage (string name) {
		SelectStage (StageDatabase.GetStageIdByName (name));
	}


	#endregion

	#region Stage complete procedure

	/// After score and rewarded in UIEnding
	/// Do after score rewarded and before other effects
	public static void DoStageSchoolArrival() {
		// Dead, dying or stunned counts as a failed stage; any other state counts as a clear.
		if (MainCharacter.bc._characterState == CharacterState.Dead 
			|| MainCharacter.bc._characterState == CharacterState.Dying 
			|| MainCharacter.bc._characterState == CharacterState.Stunned) {
			MainCharacter.bc.ShowDishoner();
            // Log analytics
            GameAnalytics.FailStageEvent();
		} else {
			// Only a first clear moves the latest stage forward; replays leave progress alone.
			if (!currentStage.isPassed) {
				ClearCurrentStage();
			}
            // Log analytics
            GameAnalytics.CompleteStageEvent();
			
			MainCharacter.bc.ShowHonor();
			if (!currentStage.isMissionCompleted) {
				UIEnding.doFailNotificaion = true;
				UIEnding.ShowEndingNotification();
			}
		}
		// Stars are summed on both fail and clear paths.
		currentStage.SumStarsAtEnding();
		AudioManager.instance.StopGamingSoundEffect(AudioManager.GamingSoundEffect.BoySteps);
		LandsGenerator.instance.ResetBridge();
	}
    

	/// If it is NOT endless mode, check if there are quests attached on current stage, and replace its monsters with quest monsters.
	public static void UpdateCurrentStageInfo () {
		if (instance.debugMode) {
            Debug.Log ("StageManager:UpdateCurrentStageInfo()");
		}
        
        // Reset before each round so a clear from the last round does not carry over.
        currentStage.isPassedThisGameRound = false;

		if (!GameManager.isEndlessMode && QuestManager.isStageQuestReady && currentStage.hasQuestAttached) {
			// Set monster
			currentStage.ChangeDefaultMosntersToQuestMonsters (QuestDatabase.stageQuest.monsterID);
			// Set reward
			QuestManager.SetQuestLoot();
		}
	}

	public static void ResetCurrentStageIfQuestAttached () {
		if (instance.debugMode) {
			Debug.Log ("StageManager:ResetCurrentStage()");
		}
		if (!GameManager.isEndlessMode) {
			if (PlanetController.currentPlanet != null) {
				int planetIndexInList = PlanetController.instance.GetPlanetIndexInUnlockedPlanetList (PlanetController.currentPlanet);
				if (planetIndexInList != -1) {
					// Quest already hidden for this planet: return early, leaving monsters and
					// loot untouched.
					if (QuestDatabase.IsQuestHideAtIndexAt (planetIndexInList)) {
						return;
					} else {
						QuestDatabase.HideQuestInStageList (planetIndexInList);
					}
				}
			} else {
				Debug.LogError ("StageManager::ResetCurrentStageIfQuestAttached() >> Current planet is null. Please check.");
			}

			// Runs even when the current planet is null, after logging the error.
			currentStage.ResetDefaultMonsters ();
			if (QuestDatabase.stageQuest != null) {
				QuestManager.ResetQuestLoot();
			}
		}
	}

	public void FailStage () {
		currentStage.canReward = false;
	}

	#endregion

	#region Random event
    /// <summary>
    /// Set a random event in this stage.
    /// </summary>
    public void SetRandomEventThisStage() {
        float rate = UnityEngine.Random.value;
        if (rate > RATE_RANDOM_EVENT) {
            hasRandomEvent = false;
            randomEventDistance = 0;
        } else {
            hasRandomEvent = true;
            // Start new event at a random point between original stage total distance
            int stageTotalDistance = currentStage.endDistance;
            // Example: rate 0.1 and distance 3000 give 300; rate 0.05 gives 150, clamped up to
            // 200. Distances under 400 make the bounds cross.
            randomEventDistance = (int)Mathf.Clamp(rate * stageTotalDistance, 200f, stageTotalDistance - 200);
        }
    }

    /// <summary>
    /// Remove the random event before stage start, because it is defeated, or when player exit the game.
    /// </summary>
    public void RemoveRandomEventThisStage() {
        hasRandomEvent = false;
        randomEventDistance = 0;
    }
	#endregion

	#region Local stage complete pool
	/// <summary>
	/// Store current stage completed data to the local pool to wait for syncing to the server.
	/// </summary>
	public static void RecordLocalStageComplete() {
		LocalStageComplete stageComplete = new LocalStageComplete (true);
		// Copies into a new list and assigns, so the setter persists the grown array.
		localStageCompleteStrArray = new List<string> (localStageCompleteStrArray) { stageComplete.playerPrefs }.ToArray ();
	}

	/// <summary>
	/// Sync the local stage complete records to the server.
	/// </summary>
	public void SyncLocalStageComplete() {
		if (debugMode) {
			Debug.Log("StageManager:SyncLocalStageComplete - localStageCompleteStrArray.Length: " + localStageCompleteStrArray.Length);
		}
		// Posts only when records are queued; the post is expected to call
		// ClearLocalStageComplete.
		if (localStageCompleteStrArray.Length > 0) {
			StartCoroutine(ServerManager.instance.PostLocalStageComplete());
		} 
	}

	/// <summary>
	/// Clear the local stage complete after syncing to the server.
	/// </summary>
	public static void ClearLocalStageComplete() {
		if (instance.debugMode) {
			Debug.Log("StageManager:ClearLocalStageComplete()");
		}
		// Clear local array
		PlayerPrefs.DeleteKey(KEY_LOCAL_STAGE_COMPLETE);
		// Drops the cache so the next read reloads the now-empty prefs array.
		_localStageCompleteStrArray = null;
	}
	#endregion
	#endregion

	#region Private

    /// <summary>
    /// Write current stage as latest cleared stage.
    /// </summary>
	private static void ClearCurrentStage() {
		// Mark current stage as passed
		currentStage.isPassed = true;
		// Change current to latest
		currentStage.isCurrent = false;
        // Latest becomes the stage just played; newStage then moves one past it.
        latestUnlockedStage = currentStage;
        WriteLatestStage();
		// Next stage depend on latest cleared level
		if (newStage != null) {
			newStage.isCurrent = true;
		}
    }

	/// <summary>
	/// Get the lastest cleared stage in a planet.
	/// If player didn't clear any stage in this planet return null.
	/// Used in planet and stage interaction.
	/// </summary>
	public static Stage GetRandomCleardStageInPlanet(int index) {
        int latestStageSyncedInt = latestUnlockedStageServerId;
        int[] range = PlanetController.instance.GetStageRangeInUnlockedPlanet(index);
        int stageServerIDMin = range[0];
        int stageServerIDMax = range[1];

		// Pre-check for int errors
		/// [Double tutorial] Neither tutorial stage has been passed, first stage should not be ended.
		if (index == 0 && stageServerIDMin <= 3) {
			// Plus how many tutorial stages there are
			stageServerIDMin += 3;
		}


		// If the player havn't cleared any stages, don't show any stage.
		Stage stageToShow = null;
        if (latestStageSyncedInt == -1)
        {
            return stageToShow;
        }        
        // If has not cleared the first this stage's first stage, the stage doesn't started from index 1.
        if (latestStageSyncedInt < stageServerIDMin || stageServerIDMin == -1 || stageServerIDMax == -1) {
			// Be aware of "stageServerIDMax == 0" there is no stage0
			stageToShow = null;
		} else  if (latestStageSyncedInt == stageServerIDMin) {
            // If cleared this stage's first stage.
            stageToShow = StageDatabase.GetStage(stageServerIDMin);
            
        } else if (latestStageSyncedInt <= stageServerIDMax && latestStageSyncedInt > stageServerIDMin) {
            // If cleared that is in this stage, but not the last stage of this stage.
			stageToShow = StageDatabase.GetStage(UnityEngine.Random.Range(stageServerIDMin, latestStageSyncedInt));
		} else if (latestStageSyncedInt > stageServerIDMax) {
            // If cleared that is more stages than this stage in total, but not the last stage of this stage.
            stageToShow = StageDatabase.GetStage(UnityEngine.Random.Range(stageServerIDMin, stageServerIDMax));
        }
        return stageToShow;
    }

	/// <summary>Check if the select stage can enter or not by request stars of new stages. If stage not new stage, return true.</summary>
	public bool CanEnterThisStage(int serverID, out int request)
	{
		request = 0;
		// Only the next stage to unlock can be gated by stars; replays always pass.
		if (newStage != null && newStage.serverId == serverID && !CanEnterNewStage(out request))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Check if the player can enter the new stage by request stars of new stages.
	/// </summary>
	private bool CanEnterNewStage(out int starsRequest)
	{
		starsRequest = 0;
		if(SettingConstants.ENTER_NEW_STAGE_REQUEST_STARS.Length > 0)
		{
			int [,]requests = SettingConstants.ENTER_NEW_STAGE_REQUEST_STARS;
			// Checks each row of the requirement table.
			for(int i = 0; i < requests.GetLength(0); i ++)
			{
				if(requests.GetLength(1) != 2)
				{
					Debug.LogError("StageManager::CanEnterNewStage() >> Get incorrect data from SettingConstants::NEW_STAGE_REQUEST_STARS. Rank: " + i);
				}else{
					if (instance.debugMode)
					{
						Debug.Log(string.Format("StageManager::CanEnterNewStage() >> request[{0}, 0] = {1}; request[{2}, 1] = {3}.",
											i, requests[i, 0], i, requests[i, 1]));
						Debug.Log(string.Format("StageManager::CanEnterNewStage() >> new stage serverID: {0}; star sum: {1}.",
											newStage.serverId, starSum));
					}

					// Each row is {new stage server id, stars needed}; fails when the star sum is
					// below the requirement.
					if(newStage.serverId == requests[i, 0] && starSum < requests[i, 1])
					{
						starsRequest = requests[i, 1];
						return false;
					}
				}
			}
		}

		return true;
	}
	#endregion
	#region ContextMenu (Editor only)

	[ContextMenu("UnlockAllStages")]
	public void UnlockAllStages () {
		if (!Application.isPlaying) {
			Debug.LogError ("Please execute in game mode.");
			return;
		}
		StartCoroutine(UnlockAllStagesCoroutine());
	}

	private IEnumerator UnlockAllStagesCoroutine() {
		// Init as cleared endless mode stage
		latestUnlockedStage = StageDatabase.GetStage (lastStoryStageServerId);
		latestUnlockedStage.isPassed = true;
		currentStage = latestUnlockedStage;

		// Write to local
		WriteLatestStage();
		WriteCurrentStage();

		if (!UILoadingDialogue.isLoading) {
			UILoadingDialogue.Show ("StageManager:UnlockAllStagesCoroutine");
		}
		UILoadingDialogue.UpdateText ("解鎖全部關卡，僅在測試版本展現。");
		yield return new WaitForSeconds (1.0f);

		// Let server know.
		if (ServerSettings.SERVER_MODE) {
			yield return StartCoroutine(NetworkManager.instance.EnsureInternet(true));
			yield return StartCoroutine(ServerManager.instance.PostStageComplete ());
			CharacterManager.activeCharacter.GainExp(UIEnding.serverReturnStageComplete.exp);
			// Remove loading dialogue
			UILoadingDialogue.Hide ();
			yield return new WaitForSeconds (0.5f);
		}
		UILoadingDialogue.Hide ();
		GameManager.ResetScene ();
		Application.LoadLevel ("game");
	}
	#endregion	

	public static void WriteStrongerMonsterAlarmActivatedOnCurrentStage()
	{
		if (currentStage != null) {
			// Key is per stage id vector, so each stage shows its alarm once.
			PlayerPrefs.SetInt (KEY_STRONGER_MONSTER_ALARM_ACTIVATED_STAGE + currentStage.id.ToString (), 1);
		}
	}

	private static bool HasStrongerMonsterAlarmActivatedOnStage(Vector3 stageID) {
		return PlayerPrefs.GetInt (KEY_STRONGER_MONSTER_ALARM_ACTIVATED_STAGE + stageID.ToString ()) == 1;
	}

	[ContextMenu("DeleteStageRecord")]
	public void DeleteStageRecord () {
        PlayerPrefs.DeleteKey(KEY_STAGE_CURRENT_SERVER_ID);
        // Leaves the local clear queue and per-stage alarm flags in place.
        PlayerPrefs.DeleteKey(KEY_STAGE_LATEST_SERVER_ID);
    }

}

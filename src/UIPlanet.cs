using UnityEngine;

/// <summary>
/// Each planet holds a list of stage buttons
/// </summary>
public class UIPlanet : MonoBehaviour {
	private UICenterOnStageButton centerOnButton;
	private string KEY_UNLOCK = "UNLOCK";

	// Properties
	public Transform myTranform { get; private set; }
	public UIStageButtonHolder myButtonHolder { get; private set; }
	/// <summary>
	/// Earth is always unlocked; other planets need the flag written by WriteUnlock.
	/// </summary>
	public bool isUnlocked { get { return name == "Earth" || PlayerPrefs.GetInt(KEY_UNLOCK + name, 0) == 1; } }
	public int firstStageServerID {
		get {
			if (myButtonHolder == null) {
				// Returns -1 when there is no holder, which GetRandomCleardStageInPlanet treats as
				// no stages.
				Debug.LogError("UIWorldMap::firstStageServerIDInCurrent >> Can't find current stage button holder.");
				return -1;
			} else {
				return myButtonHolder.firstStageServerID;
			}
		}
	}
	public int lastStageServerID {
		get {
			if (myButtonHolder == null) {
				Debug.LogError("UIWorldMap::lastStageServerIDInCurrent >> Can't find current stage button holder.");
				return -1;
			} else {
				return myButtonHolder.lastStageServerID;
			}
		}
	}
	public string skyName { get; private set; }
	#region Unity iOS methods

	public void Awake() {
		Init();

		centerOnButton = GetComponent<UICenterOnStageButton>();
	}
	#endregion

	#region Methods
	public void Init() {
		// Set Initialized variables
		myTranform = transform;
		// Reassigns the name to itself; the unlock key uses this name, so renaming the object
		// resets unlock state.
		name = myTranform.name;
		skyName = "MorningSky";
		// Throws if the child StageButtons is missing.
		myButtonHolder = myTranform.Find("StageButtons").GetComponent<UIStageButtonHolder>();
	}

	/// <summary>
	/// Store unlock state.
	/// </summary>
	public void WriteUnlock() {
		PlayerPrefs.SetInt(KEY_UNLOCK + name, 1);
	}

	/// <summary>
	/// Call when click on the planet, select it as current planet to play & switch look & update selected stage.
	/// </summary>
	public void SetAsCurrentPlanet() {
		PlanetController.currentPlanet = this;
		// Map BG & Stage button
		ChangeToStageSky();
        UIWorldMap.HighlightQuestStageButton();

    }

    public void ChangeToStageSky() {
        LandsGenerator.instance.ChangeSkyByName(skyName, true);
    }

	/// <summary>
	/// Make sure the selected stage button foucus on center of the panel.
	/// </summary>
	/// <param name="serverID">Stage button id</param>
	public void CenterOnStage(int serverID) {
		// Move map to latest stage
		Transform go = myButtonHolder.GetStageButtonTransByStageID(serverID);
		// Silently skipped when the button or centering component is absent.
		if (go != null && centerOnButton != null) {
			centerOnButton.CenterOn(go);
		}
	}

	/// <summary>
	/// Centers the on selected stage.
	/// Called right after UIMainWorldMap::AutoSelectStage().
	/// </summary>
	public void CenterOnNewStage() {
		// If has unlocked new stage, choose the one right after the last stage
		if (StageManager.newStage != null) {
			int serverID = StageManager.newStage.serverId;
			CenterOnStage(serverID);
		}
	}
	#endregion
}

/*
 * A stage button on the world map takes its stage server ID from its own GameObject name, then
 * shows that stage's locked, unlocked or completed look, its stars, a new-stage marker with the
 * reward, and a boss icon. Init runs from Start, and Update does one full refresh only after
 * StageManager.isReady is set. OnEnable refreshes again on later re-enables. A click checks
 * GameManager.CanStartGame, then runs StartGameCoroutine, which selects the stage through
 * StageManager.SelectStage and preloads its lands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

#region Stage button in map & stage mode
public class UIStageButton : MonoBehaviour {
    // Public shows
    public int stageServerID { get; private set; }
    public Vector3 stageID { get; private set; }
    /// <summary>
    /// Returns null until StageManager has read its stages, and looks the stage up again on every
    /// access, so ToggleAward and ToggleBossIcon skip their work before the manager is ready.
    /// </summary>
    public Stage stage { get { if (!StageManager.isReady) return null; return StageDatabase.GetStage(stageServerID); } }

	public GameObject lockedGO;
	public GameObject unlockedGO;
    public GameObject CompletedGO;
	public UILabel serverIDText_01;
	public UILabel serverIDText_02;
	public GameObject star_01;
	public GameObject star_02;
	public GameObject star_03;
    public GameObject newStageGO;
    public GameObject underAttackIconGO;

    public GameObject coinGO;
    public GameObject gemGO;
    public UILabel coinNumLable;
    public UILabel gemNumLable;
    public UILabel awardText;
    public UISprite bossSprite;
    string _buttonName;
    bool _isInit;
    /// <summary>
    /// Set after Update's first refresh, so Update refreshes each button at most once.
    /// </summary>
    bool _stopUpdate;

    /// <summary>
    /// Number of stars last drawn, so ToggleStars can skip redrawing when the count is unchanged.
    /// </summary>
    int _currStars = 0;

#region UIStageButton sorting
	/// <summary>
	/// Orders buttons by ascending stageServerID, for example 3 before 12. Equal IDs compare as 0.
	/// </summary>
	public class SortServerID : IComparer<UIStageButton> {
		int  IComparer<UIStageButton>.Compare(UIStageButton a, UIStageButton b) {
			if(a.stageServerID > b.stageServerID)
				return 1;
			if(a.stageServerID < b.stageServerID)
				return -1;
			else
				return 0;   
		}
	}

	/// <summary>
	/// Compares exactly as SortServerID does, by stageServerID.
	/// </summary>
	public class SortButtonID : IComparer<UIStageButton> {
		int  IComparer<UIStageButton>.Compare(UIStageButton a, UIStageButton b) {
			if(a.stageServerID > b.stageServerID)
				return 1;
			if(a.stageServerID < b.stageServerID)
				return -1;
			else
				return 0;   
		}
	}
#endregion
    /// <summary>
    /// Cleared while StartGameCoroutine runs, so OnClick ignores repeated clicks until the
    /// coroutine ends.
    /// </summary>
    bool _isEnabled = true;

    #region Unity iOS methods
    void OnEnable() {
        // Before Start has run Init the IDs are still unset, so the first enable does nothing.
        if (!_isInit) return;
        UpdateButton();
    }
    void Start() {
        Init();
    }

    private void Init() {
        _isInit = true;

        _buttonName = name;
        GetIDsByName();
		serverIDText_01.text = stageServerID.ToString ();
		serverIDText_02.text = stageServerID.ToString ();
        if (awardText != null)
        {
            awardText.text = StringHelper.Localize("Award");
        }

        // Buttons with these server IDs get their new-stage marker, coin, gem and award label
        // rotated and moved.
        if (stageServerID == 16 || stageServerID == 6 || stageServerID == 7 || stageServerID == 26 || stageServerID == 27 | stageServerID == 28)
        {
            newStageGO.transform.localRotation = Quaternion.Euler(0, 0, 190);
            newStageGO.transform.localPosition = new Vector3(-1f, 0.9f, 190);

            coinGO.transform.localRotation = Quaternion.Euler(0, 0, 169);
            coinGO.transform.localPosition = new Vector3(0.86f, -0.37f, 0);

            gemGO.transform.localRotation = Quaternion.Euler(0, 0, 169);
            gemGO.transform.localPosition = new Vector3(0.86f, -0.37f, 0);

            awardText.transform.localRotation = Quaternion.Euler(0, 0, 171);
            awardText.transform.localPosition = new Vector3(-1.36f, 2.46f, 0);
        }
    }

    void Update() {
        if (!_stopUpdate && StageManager.isReady)
        {
            UpdateButton();
            ToggleBossIcon();
            _stopUpdate = true;
        }
    }
    #endregion

    /// <summary>
    /// Update stage status in gaming monitor.
    /// Called when you enter the game scene by AutoSelectStage(), and pause, exit to menu, and exit game.
    /// </summary>
    public void UpdateButton() {
        // Looks the stage up by its Vector3 id, not by server ID. Hidden stages show as locked
        // with the collider off. Passed stages show as completed. Any other visible stage shows as
        // unlocked.
        Stage stage = StageDatabase.GetStage(stageID);

        // Is unlocked [V]
        if (!stage.isVisible) {
            ToggleObject(lockedGO, true);
            ToggleObject(unlockedGO, false);
            ToggleObject(CompletedGO, false);
            collider.enabled = false;
        } else if (stage.isPassed) {
            ToggleObject(CompletedGO, true);
            ToggleObject(unlockedGO, false);
            ToggleObject(lockedGO, false);
            collider.enabled = true;
        } else {
            // Is next stage to unlock
            ToggleObject(unlockedGO, true);
            ToggleObject(CompletedGO, false);
            ToggleObject(lockedGO, false);
            collider.enabled = true;
        }

        // Is brand new highlight
        if (StageManager.newStage == stage) {
            ToggleObject(newStageGO, true);
            ToggleAward();
        } else {
            ToggleObject(newStageGO, false);
        }

        // Show star number [Refresh, too]
        ToggleStars(stage);
    }

    public void ToggleUnderAttackIcon(bool isActivated) {
        ToggleObject(underAttackIconGO, isActivated);
    }

    private void ToggleStars(Stage s) { 
        // Only turns stars on. For example, going from 2 to 3 activates all three. A stage with 0
        // stars matches the starting value and draws nothing.
        if (_currStars == s.starCount) return;
        if (s.starCount == 3) {
            ToggleObject(star_01, true);
            ToggleObject(star_02, true);
            ToggleObject(star_03, true);
        } else if (s.starCount == 2) {
            ToggleObject(star_01, true);
            ToggleObject(star_02, true);
        } else if (s.starCount == 1) {
            ToggleObject(star_01, true);
        }
        _currStars = s.starCount;
    }

    private void ToggleObject(GameObject go, bool isActivated) {
        if (go == null) {
            Error("ToggleObject", "Object is null: ");
            return;
        }
        if (go.activeSelf != isActivated) {
            go.SetActive(isActivated);
        }
    }

    #region Button start game logic

    IEnumerator StartGameCoroutine() {
        // _isEnabled stays false for the whole coroutine, including the wait for friend cards. If
        // they never display, clicks stay blocked.
        _isEnabled = false;
        // Prevent title animation issue, only allow start game once.
        if (!SkillManager.selfStart) {
            GameManager.totalGamePlayed ++;
        }

        // Hide world map UI
        UIMenu.ToggleBackgroundMask(false);
        UIPrepareGame.Toggle(true);

		// Set id of stage
		if (stageID != Vector3.zero) {
            // SelectStage saves this stage as current and rolls its random event before the lands
            // are preloaded.
            StageManager.SelectStage(stageID);
        } else {
            Error("StartGameCoroutine", "Incorrect stage id.");
        } 
        
		// Preload
        LandsGeneratorStageMode.instance.PreloadStage();
        // In SKillEffects when Use skill, will check if there is frined card and play character animation.
        if (UIPrepareGame.showFriendCards)
        {
            // Waits one frame at a time until the friend items report that they are displayed.
            while (!UIFriendItems.instance.displayed) {
                yield return null;
            }
        }

        _isEnabled = true;
    }

    #endregion


    /// Get ids by name
    private void GetIDsByName() {
        try {
            string replace = "LvlBtn";
            string levelName = _buttonName.Replace(replace, String.Empty);
            // Int32.Parse throws on a name like "LvlBtnX". The catch then logs the error and
            // stageID stays Vector3.zero, which StartGameCoroutine rejects.
            stageServerID = Int32.Parse(levelName);
            stageID = StageDatabase.GetStage(stageServerID).id;
        } catch (Exception e) {
            Error("GetStageIdByName", "Can't get stage id by button name. name: ", _buttonName, e.ToString());
        }
    }

    #region Start Game

    /// Handle start game on button click event
    /// Called from UIMainMenu::OnGameModeBtnClick() sending from UIButtonMessage
    private void OnClick() {
        // Disable when performing operation
        if (UIActiveManager.isAtGameStart) {
            return;
        }

        // The coroutine is started on the shared TTMonoBehaviour instance, so it keeps running
        // even if this button's GameObject is deactivated.
        if (_isEnabled) {
        	// Check the request.
    		if (!GameManager.CanStartGame(stageServerID))
    		{
    			return;
    		}

        	// Start game
        	TTMonoBehaviour.instance.StartCoroutine(StartGameCoroutine());

            // To Cancel Repeated Call OnClick
            if (GetComponent<UIButtonMessage>() != null)
                GetComponent<UIButtonMessage>().enabled = true;
        }
    }
    #endregion


	/// Log debug errors
	private void Error(string methodName, string info1, string info2 = "", string e = "") {
		// Puts the method name, both info strings and the exception text into one error log line.
		Debug.LogError(String.Format("UIStageButton::{0}() >> {1} {2}; \n\nException: {3}\n"
			, methodName, info1, info2, e));
	}

    /// <summary>
    /// Render award gem or coins on to button
    /// </summary>
    private void ToggleAward() {
        if (stage == null)
        {
            return;
        }

        // Reward types other than Coin and Gem leave both icons as they are.
        switch (stage.rewardType) {
            case ShopItemType.Coin:
                ToggleObject(coinGO, true);
                ToggleObject(gemGO, false);
                if (coinNumLable != null) {
                    coinNumLable.text = stage.rewardAmount.ToString();
                }
            break;
            case ShopItemType.Gem:
                ToggleObject(gemGO, true);
                ToggleObject(coinGO, false);
                if (gemNumLable != null) {
                    gemNumLable.text = stage.rewardAmount.ToString();
                }
            break;
            default:
            break;
        }
    }

    /// <summary>
    /// Render boss icon if there is boss event on the stage.
    /// </summary>
    private void ToggleBossIcon() {
        if (stage == null || bossSprite == null || stage.events == null || stage.events.Keys.Count == 0) {
            return;   
        }

        // Any event key containing "Battle" turns the boss sprite on. Nothing here turns it off
        // again.
        foreach (var key in stage.events.Keys) {
            if (key.Contains("Battle")) {
                bossSprite.enabled = true;
            }
        }
    }
}
#endregion

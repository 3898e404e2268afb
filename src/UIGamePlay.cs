/*
 * Looks up the in-game HUD objects by fixed child paths under "Camera" and stores them in static
 * fields, so other code can drive the HUD through static calls without holding a reference. Awake
 * fills those fields and must have run before any static method here is called, because most of
 * them use the fields directly. Start enters the logo state, may start the logo intro, and resets
 * the coin counter to zero. The other methods toggle anchor groups, play flash and confetti
 * animations, and move the coin counter and passive skills depending on whether a pet is brought.
 * They also show the mission panel with buttons chosen by pause state, and tear the run down step
 * by step when leaving to the menu is confirmed.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIGamePlay : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so if more than one instance wakes, the last one to run Awake is the one kept
	/// here.
	/// </summary>
	public static UIGamePlay instance;

	public UIBossHP uiBossHP;
	public static GameObject rankAnimGO;
	public static UISprite rankBuffSprite;
	public static UILabel rankTextLabel;

	public static GameObject scoreBoardGO;
	public static tk2dTextMesh scoreTextLabel;

	public static tk2dTextMesh comboNumLabel;
	public static tk2dTextMesh comboComment;

	public static Notice scoreSystemNotice;

	public static tk2dTextMesh eventTextMesh;

	public static GameObject bossHPBarGO;
	public static GameObject worldChangeFlashGO;

	public static Animator logoAnimator;

	public static GameObject offInGame;

	public static GameObject damageFlash;

	public static GameObject statusGO;

	public static UISprite playerHpBar;
	public static UISprite playerHpBarBG;
	public static UILabel playerHpText;

	public static UISprite hpIcon;

	public static GameObject petPowerGO;
	public static UISprite petPowerBar;
	public static UILabel petPowerText;

	public static tk2dTextMesh coinsNumLabel;
	public static tk2dTextMesh gemsNumLabel;

	public static UISprite rainbowBarSprite;
	public static GameObject rainbowBarGO;

	public static Animation milkusAlarm;
	public static tk2dTextMesh milkusText;  

	public static GameObject intensityLinesGO;
	
	public static Camera gamePlayUICamera;

	public static GameObject topRightHolderGO;
	
	public static GameObject progressGO;  
	public static BoyProgress boyProgress;

	public static Transform dadLevelCompleteAnim;
	
	// anchors
	public static GameObject anchorTopLeftGO;
	public static GameObject anchorTopRightGO;
	public static GameObject anchorLeftGO; 
	public static GameObject anchorBottomGO;
	public static GameObject anchorBottomRightGO;
	public static GameObject anchorCenterGO;

	public static GameObject eventHolderGO;

	public static Transform passiveSkillsTF;
	/// <summary>
	/// Used by TogglePetPowerBar: with a pet the passive skills sit at local y 160, without one at
	/// y 220, which is 60 units apart.
	/// </summary>
	private static readonly Vector3 PET_ON_PASSIVE_SKILL_POS = new Vector3(30.0f, 160.0f, 0.0f);
	private static readonly Vector3 PET_OFF_PASSIVE_SKILL_POS = new Vector3(30.0f, 220.0f, 0.0f);
	
	public static tk2dTextMesh infinitePowerLabel;

	public static Transform cointCounterTF;
	/// <summary>
	/// Also picked by TogglePetPowerBar: the coin counter sits at local y -204 with a pet and at
	/// -165 without, which is 39 units lower when the pet bar is shown.
	/// </summary>
	private static readonly Vector3 PET_ON_COIN_POS = new Vector3(0.0f, -204.0f, 1.0f);
	private static readonly Vector3 PET_OFF_COIN_POS = new Vector3(0.0f, -165.0f, 1.0f);

	public static GameObject missionDescPanelGO;
	public static UILabel missionDescLabel;
	
	public static GameObject pauseButtonGO;

	/// <summary>
	/// A world position captured in Awake, so ToggleMissionDescPanel can move the continue button
	/// back after it was placed over the OK button.
	/// </summary>
	private static Vector3 oriPosition_ContinueBtn;

	private static GameObject okBtn;
	private static GameObject continueBtn;
	private static GameObject backToMenuBtn;

	public static Transform consumableItemPanelTrans;
	/// <summary>
	/// Always two slots, filled in Awake from ItemHolder01 and ItemHolder02.
	/// </summary>
	public static UIConsumableItemRowInGame[] consumableItemRowsInGame = new UIConsumableItemRowInGame[2];

	public static GameObject strongerMonstersAlarmRootGO;

	/// <summary>
	/// Bounds for DoDamageFlashOnce. Damage in (0, 10] gives the light flash, (10, 50] the medium
	/// flash, and above 50 the heavy flash.
	/// </summary>
	private const float LIGHT_FLASH_BOUNDS = 10.0f;
	private const float MIDDIUM_FLASH_BOUNDS = 50.0f;
	
	/// <summary>
	/// Reads activeSelf, so the result is true even when a parent of the panel is inactive.
	/// </summary>
	public static bool isMissionDescPanelActive {
		get {
			return missionDescPanelGO != null && missionDescPanelGO.activeSelf;
		}
	}

	/// <summary>
	/// Transform.Find returns null for a path that does not exist, and reading .gameObject on that
	/// throws, which ends Awake early. Several lookups depend on earlier ones: the anchors before
	/// the coin counter, passive skills and infinite power label, and the mission panel before its
	/// buttons.
	/// </summary>
	void Awake() {
		instance = this;
		
		offInGame = transform.Find("Camera/OffInGame").gameObject;
		dadLevelCompleteAnim = offInGame.transform.Find ("AnchorCenter/DadLevelComplete/DadLevelCompleteAnim");

		rankAnimGO = transform.Find("Camera/AnchorCenter/CongratsEgg").gameObject;

		scoreSystemNotice = transform.Find ("Camera/EventHolder/RandomEventDaddy/Notices/ScoreSystemNotice").GetComponent<Notice> ();

		eventTextMesh = transform.Find("Camera/DadAlarm/DadAlarmAnim/typePlaceholder").GetComponent<tk2dTextMesh>();

		worldChangeFlashGO = transform.Find ("Camera/AnchorCenter/WorldChangeFlash").gameObject;
		
		logoAnimator = transform.Find ("Camera/OffInGame/AnchorCenter/G2SLogoAnim").GetComponent<Animator>();

		damageFlash = transform.Find("Camera/AnchorCenter/DamageFlash").gameObject;

		statusGO = transform.Find("Camera/AnchorTopLeft/Status").gameObject;

		playerHpBar = transform.Find("Camera/AnchorTopLeft/Status/HP_Bar/hpBar").GetComponent<UISprite>();
		playerHpText = transform.Find("Camera/AnchorTopLeft/Status/HP_Bar/hpText").GetComponent<UILabel>();

		hpIcon = transform.Find("Camera/AnchorTopLeft/Status/HP_Bar/hpIcon").GetComponent<UISprite>();

		petPowerGO = transform.Find("Camera/AnchorTopLeft/Status/PetBar").gameObject;
		petPowerBar = transform.Find("Camera/AnchorTopLeft/Status/PetBar/PowerBar").GetComponent<UISprite>();
		petPowerText = transform.Find("Camera/AnchorTopLeft/Status/PetBar/PowerText").GetComponent<UILabel>();

		coinsNumLabel = transform.Find ("Camera/AnchorTopLeft/Status/CoinCounter/CoinPanel/Score").GetComponent<tk2dTextMesh>();
		gemsNumLabel = transform.Find ("Camera/AnchorTopLeft/Status/CoinCounter/CoinPanel/GemScore").GetComponent<tk2dTextMesh>();

		topRightHolderGO = transform.Find ("Camera/AnchorTopRight/TopRightHolder").gameObject;
		comboNumLabel = transform.Find("Camera/AnchorTopRight/TopRightHolder/ComboAnimation/ComboNumber").GetComponent<tk2dTextMesh>();
		comboComment = transform.Find("Camera/AnchorTopRight/TopRightHolder/ComboAnimation/ComboText").GetComponent<tk2dTextMesh>();

		// Uses the legacy Animation shortcut property. The alarm text is then found relative to
		// that animation's transform.
		milkusAlarm = transform.Find("Camera/MilkusAlarm/MilkusAlarmAnim").animation;
		milkusText = milkusAlarm.transform.Find ("typePlaceholder").GetComponent<tk2dTextMesh>();

		rainbowBarGO = transform.Find("Camera/AnchorBottom/RainbowBar/rainbowbar").gameObject;
		rainbowBarSprite = transform.Find("Camera/AnchorBottom/RainbowBar/rainbowbar").GetComponent<UISprite>();

		anchorTopLeftGO = transform.Find("Camera/AnchorTopLeft").gameObject;
		anchorTopRightGO = transform.Find("Camera/AnchorTopRight").gameObject;
		anchorLeftGO = transform.Find("Camera/AnchorLeft").gameObject;
		anchorBottomGO = transform.Find("Camera/AnchorBottom").gameObject;
		anchorBottomRightGO = transform.Find("Camera/AnchorBottomRight").gameObject;
		anchorCenterGO = transform.Find("Camera/AnchorCenter").gameObject;

		intensityLinesGO = transform.Find ("Camera/AnchorCenter/IntensityLines").gameObject;

		consumableItemPanelTrans = transform.Find("Camera/AnchorBottomRight/RightHolder/ConsumableItemPanel");
		consumableItemRowsInGame[0] = consumableItemPanelTrans.Find("ItemHolder01").GetComponent<UIConsumableItemRowInGame>();
		consumableItemRowsInGame[1] = consumableItemPanelTrans.Find("ItemHolder02").GetComponent<UIConsumableItemRowInGame>();

		eventHolderGO = transform.Find("Camera/EventHolder").gameObject;

		cointCounterTF = anchorTopLeftGO.transform.Find("Status/CoinCounter");

		passiveSkillsTF = anchorLeftGO.transform.Find("SkillManager/PassiveSkills");

		infinitePowerLabel = anchorLeftGO.transform.Find("SkillManager/ActiveSkills/ActiveSkillsHolder/InfinitePowerLabel").GetComponent<tk2dTextMesh>();
		// Kept hidden from the start. Only UpdateInfinitePowerLabel shows it, when it gets a time
		// that is not negative.
		infinitePowerLabel.gameObject.SetActive(false);

		missionDescPanelGO = transform.Find("Camera/AnchorCenter/MissionDescPanel").gameObject;
		okBtn = missionDescPanelGO.transform.Find("OKBtn").gameObject;
		continueBtn = missionDescPanelGO.transform.Find("ContinueBtn").gameObject;
		backToMenuBtn = missionDescPanelGO.transform.Find("BackToMenuBtn").gameObject;
		// A world position, not a local one, because ToggleMissionDescPanel later copies okBtn's
		// world position onto this button.
		oriPosition_ContinueBtn = continueBtn.transform.position;

		pauseButtonGO = transform.Find("Camera/AnchorTopRight/PauseButton").gameObject;

		strongerMonstersAlarmRootGO = transform.Find("Camera/StrongerMonstersAlarm/Root").gameObject;

		inGameTxtTran = transform.Find("Camera/InGameTxtHolder");
		// When the prefab fails to load this only logs, and CreateInGameTxt will later try to
		// instantiate a null prefab.
		inGameTxtPre = AssetBundleManager.LoadPrefab("InGameText", true);
		if (inGameTxtPre == null) {
			Debug.LogError("InGameTxtPre is NULL!");
		}

		GetCamera ();
	}

	void Start() {
		UIActiveManager.ToggleInGame(true);

		// The logo is skipped only when no game has been played and the skip key is set. For
		// example, totalGamePlayed 0 with the key set skips it, while totalGamePlayed 0 without
		// the key plays it.
		if (GameManager.totalGamePlayed >= 1 || !PlayerPrefs.HasKey("Key_DontPlayLogoAtUIGamePlayStart")) {
			StartLogoAnimation();
		}

		// The skip key counts for one Start only; deleting it here means the next Start plays the
		// logo again.
		if (PlayerPrefs.HasKey("Key_DontPlayLogoAtUIGamePlayStart")) {
			PlayerPrefs.DeleteKey("Key_DontPlayLogoAtUIGamePlayStart");
		}
		
		SetCoinCounter();
	}

	public static void DoDamageFlash() {
		// Only starts the flash when it is not already playing, so repeated hits during a flash do
		// not restart it.
		if (!damageFlash.animation.IsPlaying("damageFlash")) {
			damageFlash.animation.Play("damageFlash");
		}
	}

	public static void DoDamageFlashOnce(float damage = 50) {
		
		// Example: damage 5 gives lightDamageFlash. The default 50 gives damageFlashOnce, since 50
		// <= 50. Damage 80 gives heavyDamageFlash. Zero or negative damage plays nothing.
		if (damage > 0 && damage <= LIGHT_FLASH_BOUNDS) {
			damageFlash.animation.Play("lightDamageFlash");
		} else if (damage > LIGHT_FLASH_BOUNDS && damage <= MIDDIUM_FLASH_BOUNDS) {
			damageFlash.animation.Play("damageFlashOnce");
		} else if (damage > MIDDIUM_FLASH_BOUNDS) {
			damageFlash.animation.Play("heavyDamageFlash");	
		}
	}

	public static void DoEggConfettiAnimation(string txt) {
		// The text mesh is looked up again on every call rather than cached.
		rankAnimGO.transform.Find("TypeObject/typePlaceholder").GetComponent<tk2dTextMesh>().text = txt;
		rankAnimGO.animation.Play();
	}

	public static void ToggleEventHolder(bool isShown = false) {
		eventHolderGO.SetActive(isShown);
	}

	public void StartLogoAnimation() {
		// The state becomes Logo before the disable flag is checked, so it switches even when the
		// intro itself is skipped.
		GameState.SwitchState_Enter(CurrentGameState.Logo);

		// Reads the flag through the static instance, not through this object.
		if (instance.debugMode) {
			Debug.Log("UIGamePlay:StartLogoAnimation()");
		}

		// A one-shot flag: it is deleted as it is used, so only the next call skips the trigger.
		if (PlayerPrefs.HasKey("LogoAnimDisabled")) {
			PlayerPrefs.DeleteKey("LogoAnimDisabled");
			return;
		}

		if (logoAnimator != null) {
			logoAnimator.SetTrigger("StartIntro");
		}
	}

	public static void ShowConsumableButton() {
		// Moves the parent of the panel, which holds the whole right-hand group, back to its local
		// origin.
		consumableItemPanelTrans.transform.parent.localPosition = Vector3.zero;
	}

	public static void HideConsumableButton() {
		// Moves the same parent 500 units down on local y. The objects stay active.
		consumableItemPanelTrans.transform.parent.localPosition = Vector3.down * 500.0f;
	}

	private IEnumerator PlayLogoBuidingAudio() {
		// Waits two seconds before playing the logo sound; it has to be started as a coroutine.
		yield return new WaitForSeconds(2);
		AudioManager.instance.PlayLogo(); // logo
	}

	private IEnumerator PlayLogoBreakAudio() {
		// Waits 3.1 seconds, then plays the title smash UI sound.
		yield return new WaitForSeconds(3.1f);
		AudioManager.instance.PlayUISound(AudioManager.UISoundEffect.TitleSmash, false); // title smash
	}

	public void StopStartDialog() {
		ObjectsGeneratorStageMode.StopPrestart(true);
	}

	private void GetCamera() {
		// The default depth is set before the camera lookup, so ResetCameraDepth restores 4 even
		// if the lookup below fails.
		defaultCameraDepth = 4f;
		
		Transform cameraTF = transform.Find ("Camera");
		if (cameraTF == null) {
			Debug.LogError ("UIGamePlay:GetCamera() - Can't find camera object on object GamePlayUI.");
			return;
		}
		
		gamePlayUICamera = cameraTF.camera;
		
		if (gamePlayUICamera == null) {
			Debug.LogError ("UIGamePlay:Awake() - Can't find camera on object GamePlayUI.");
			return;
		}	
	}

	public void SetCameraToTop() {
		if (gamePlayUICamera == null) {
			Debug.LogError ("UIGamePlay:SetCameraToTop - Can't find camera on object GamePlayUI.");
			return;
		}

		// Depth 100 makes this camera render after cameras with a lower depth; ResetCameraDepth
		// returns it to the default.
		gamePlayUICamera.depth = 100f;
	}

	/// <summary>
	/// Holds int.MinValue until GetCamera runs from Awake and sets it to 4.
	/// </summary>
	private static float defaultCameraDepth = int.MinValue;

	public void ResetCameraDepth() {
		if (gamePlayUICamera == null) {
			Debug.LogError ("UIGamePlay:ResetCameraDepth - Can't find camera on object GamePlayUI");
			return;
		}

		gamePlayUICamera.depth = defaultCameraDepth;
	}


	#region Sprite Toggling

	/// <summary>
	/// AnchorCenter is never changed here. The infinite power label is hidden whatever isShown is,
	/// so a running countdown has to show it again.
	/// </summary>
	public static void ToggleUI(bool isShown = true, bool excludeTopRight = false) {
		anchorTopLeftGO.SetActive(isShown);
		if (!excludeTopRight) {
			anchorTopRightGO.SetActive(isShown);
		}
		anchorLeftGO.SetActive(isShown);
		anchorBottomGO.SetActive(isShown);
		anchorBottomRightGO.SetActive(isShown);

		UIMissionController.Toggle (isShown);
		UIProgress.Toggle (isShown);

		if (infinitePowerLabel == null) {
			return;
		}
		infinitePowerLabel.gameObject.SetActive (false);
	}

	public static void UpdateInfinitePowerLabel(float curTime) {
		if (infinitePowerLabel == null) {
			return;
		}

		GameObject obj = infinitePowerLabel.gameObject;

		// Any negative time hides the label. For example, curTime 3 shows the localized "INFINITE
		// POWER" text followed by " 3".
		if (curTime < 0) {
			obj.gameObject.SetActive(false);
		} else {
			infinitePowerLabel.text = StringHelper.Localize("INFINITE POWER") + " " + curTime;
			// Commit pushes the new text to the tk2d mesh.
			infinitePowerLabel.Commit();
			if (!obj.activeSelf) {
				obj.SetActive(true);
			}
		}
	}

	public static void SwitchSpeedLines(bool isShown = true) {
		// Looks up SpeedLines by name on every call.
		anchorCenterGO.transform.Find("SpeedLines").gameObject.SetActive(isShown);
	}

	public static void FeedGamePlayText(string s) {
		// The notice sits under the event holder, so the holder is activated first, or the text
		// would not be seen.
		ToggleEventHolder(true);
		scoreSystemNotice.FeedText(s);
	}

	public static void ToggleRainbowBar(bool isShown = true) {
		// Showing plays the sprite's default animation. Hiding only moves the sprite 200 units
		// down and leaves it active.
		if (isShown) {
			rainbowBarSprite.animation.Play();
		} else {
			rainbowBarSprite.transform.localPosition = Vector3.down * 200f;
		}
	}

	public static void RainbowBarShake(float duration) {
		if (rainbowBarGO != null) {
			// Shakes rotation by up to 15 degrees on z for the given duration, with linear easing.
			iTween.ShakeRotation(rainbowBarGO, iTween.Hash("z", 15, "time", duration, "EaseType", "linear")); 
		}
	}

	#endregion

	public static void SetCoinCounter(int i = 0) {
		// Adding to string.Empty turns the integer into its decimal text, so 0 gives "0".
		coinsNumLabel.text = string.Empty + i;
	}

	public static void SetGemCounter(int i = 0) {
		gemsNumLabel.text = string.Empty + i;
	}

	public static void SetCoinCounterPositionUp(bool isUp = true) {
		if (coinsNumLabel == null) {
			return;
		}

		if (isUp) {
			// Moves the label's parent, not the label, between local y -1.5 (up) and -55.
			coinsNumLabel.transform.parent.localPosition = new Vector3(0, -1.5f, 1f);
		}
		else {
			coinsNumLabel.transform.parent.localPosition = new Vector3(0, -55.0f, 1f);
		}
	}

	public static void ToggleHPRecoveryConsumableItemAnim(bool isPlay = true) {
		// Only the first row that holds an HP item is handled, because of the break. Rows with no
		// item are skipped.
		foreach (UIConsumableItemRowInGame r in consumableItemRowsInGame) {
			if (r.item != null && r.item.type == ConsumableItem.Type.HP) {
				Animation anim = r.GetComponent<Animation>();
				// Playing needs the animation to be idle and a positive item amount. Stopping
				// happens only while CardUrgent is playing, and it also resets the row.
				if (isPlay && !anim.IsPlaying("CardUrgent")) {
					if (r.item.amount > 0) {
						anim.Play("CardUrgent");
					}
				}
				else if (!isPlay && anim.IsPlaying("CardUrgent")) {
					anim.Stop();
					r.Reset();
				}
				break;
			}
		}
	}


	#region In-Game Text


	public static Transform inGameTxtTran;
	public static UnityEngine.Object inGameTxtPre;
	
	public void CreateInGameTxt(Transform target, string txt1, string txt2 = null) {
		// Uses the prefab loaded in Awake. The new object gets its target and one or two text
		// lines through UpdateInfo.
		GameObject go = UnityEngine.Object.Instantiate(inGameTxtPre) as GameObject;
		go.transform.GetComponent<InGameText>().UpdateInfo(target, txt1, txt2);
	}

	public bool debugMode;


	#endregion


	#region back to menu


	public void BackToMenu() {
		// Only asks for confirmation; the teardown in ConfirmBackToMenu runs only when the dialog
		// calls it back.
		UIConfirm.Show(new EventDelegate.Callback(ConfirmBackToMenu), null, UIConfirm.Type.Normal, StringHelper.Localize("Exit Confirm"), StringHelper.Localize("All progress of this stage will be lost."));
	}
	
	public void ConfirmBackToMenu() {
		// Clears the flash, egg and speech state first, then hides overlays, unlocks nothing on
		// the camera, resets the character and generators, switches to Ending, and then clears
		// monsters, vehicles, pets, skills and curses.
		ResetBeforeBackToMenu();
		
		ToggleMissionDescPanel(false);
		
		// Hiding the lines here covers a ShowWarning coroutine that StopAllCoroutines cuts short
		// below, before it can hide them itself.
		intensityLinesGO.SetActive(false);
		
		offInGame.SetActive(true);
		
		instance.transform.Find("Camera/NightMask").gameObject.SetActive(false);
		
		MissionManager.instance.HidePanels();
		ToggleRainbowBar(false);
		SkillManager.HideAllButtons();
		SkillManager.PublicResetAllSkills(true);
		
		//check if there are any not reported missions, return them to server
		DailyMissionManager.RecordMissionsStateToServer();

		BossAI.StopBossBattle();

		// Turns off dad push, resets it, and locks the camera, so the menu view no longer follows
		// gameplay.
		GameCamera.instance.enabledDadPush = false;
		GameCamera.instance.ResetDadPush();
		GameCamera.instance.locked = true;
		
		MainCharacter.bc.ResetPosition();

		ClothingChanger.ResetRandomClothings();
		
		LandsGeneratorStageMode.instance.DisableEndlessMode();
		LandsGeneratorStageMode.instance.DespawnAll();
		
		ObjectsGenerator.instance.Reset();
		ObjectsGenerator.DespawnAll("Monsters");
		
		MainCharacter.bc.DisablEatParticles();
		
		LandsGenerator.instance.ResetEnvironment();
		
		BoyFlash.Reset();
		
		UIMissionController.Toggle(false);
		UIProgress.Toggle(false);
		
		GameState.SwitchState_Enter(CurrentGameState.Ending);


		// refresh monsters
		MonsterAI.KillAllMonsters(true, false, false);

		// refresh cars
		VehicleAI.KillAllVehicles();

		// refresh rockets
		SelfDestruct.DespawnAll();

		PetManager.ReturnPetToSlot();

		SkillManager.HideSkillButtons();

		BuffManager.instance.RemoveAllCurse();

		if (PetManager.instance.petDustParticle != null) {
			PetManager.instance.petDustParticle.enableEmission = false;
		}

		if (PetManager.instance.playerDustParticle != null) {
			PetManager.instance.playerDustParticle.enableEmission = false;
		}

		QuestManager.OnStageComplete();

		UIEnding.BackToMenu();

		// Stops only coroutines started on this component, such as ShowWarning.
		base.StopAllCoroutines();
	
		// Leaving through this path is recorded as a failed stage.
		GameAnalytics.FailStageEvent();

	}

	/// <summary>
	/// Explicitly turns off things that don't get reset upon backing from game to menu
	/// </summary>
	private void ResetBeforeBackToMenu() {
		//turn off damage flash
		Animation da = anchorCenterGO.transform.Find ("DamageFlash").GetComponent<Animation>();
		// Stops the flash animation but leaves the sprites' colors as they are, so their alpha is
		// reset below.
		if(da != null) {
			da.Stop();
		}

		SpriteRenderer _redGradient =
			anchorCenterGO.transform.Find("DamageFlash/redGradient").GetComponent<SpriteRenderer>();
		SpriteRenderer _redGradient2 =
			anchorCenterGO.transform.Find("DamageFlash/redGradient2").GetComponent<SpriteRenderer>();
		// Alpha is cleared only when both gradient sprites are found; if one is missing, neither
		// is changed and an error is logged.
		if(_redGradient != null && _redGradient2 != null) {
			//reset red alpha values
			Color c = _redGradient.color;
			c.a = 0f;
			_redGradient.color = c;
			
			c = _redGradient2.color;
			c.a = 0f;
			_redGradient2.color = c;
		} else {
			Debug.LogError("Cannot find redGradient sprites! --> UIGamePlay.cs --> ResetBeforeBackToMenu()");
		}

		//turn off CONGRATSSSS EGGG
		Transform ce = anchorCenterGO.transform.Find("CongratsEgg");
		if (ce != null) {
			Animation ce_a = ce.GetComponent<Animation>();
			// The egg's child objects are turned off only when its animation was playing at that
			// moment.
			if (ce_a != null && ce_a.isPlaying) {
				ce_a.Stop();
				ce.Find("CEParticle1").gameObject.SetActive(false);
				ce.Find("CEParticle2").gameObject.SetActive(false);
				ce.Find("CEParticleExplode1").gameObject.SetActive(false);
				ce.Find("CEParticleExplode2").gameObject.SetActive(false);
				ce.Find("EggHalfL").gameObject.SetActive(false);
				ce.Find("EggHalfR").gameObject.SetActive(false);
				ce.Find("EggWhole").gameObject.SetActive(false);
			}
		}

		//reset speech bubble nav
		if (DadSpeech.instance != null) {
			DadSpeech.instance.HideText();
		}
		if (SpeechBubble.instance != null) {
			BoySpeechHolder.instance.HideText();
		}
	}
	
	
	#endregion
	

	
	
	
	public IEnumerator ShowWarning() {
		// Shows the lines for seven seconds; callers must start it with StartCoroutine for the
		// wait to work.
		intensityLinesGO.SetActive(true);
		yield return new WaitForSeconds(7f);
		intensityLinesGO.SetActive(false);
	}
	
	public void TogglePetPowerBar(bool show = true) {
		// No pet manager, no brought pet, or show false all lead to the layout without a pet. For
		// example, show true with a brought pet shows the bar and moves the coin counter to y
		// -204.
		if (PetManager.instance == null || PetManager.instance.broughtPet == null || !show) {
			petPowerGO.SetActive(false);
			cointCounterTF.localPosition = PET_OFF_COIN_POS;

			passiveSkillsTF.localPosition = PET_OFF_PASSIVE_SKILL_POS;
			return;
		}

		cointCounterTF.localPosition = PET_ON_COIN_POS;

		passiveSkillsTF.localPosition = PET_ON_PASSIVE_SKILL_POS;
		// show is always true here, so this activates the bar.
		petPowerGO.SetActive(show);
	}
	
	
	#region Mission Controller panel
	
	public void HideMissionDescPanel() {
		ToggleMissionDescPanel(false);
		UIMissionController.ContinueGame();
	}

	/// <summary>
	/// Does the same as HideMissionDescPanel, then shows the stronger monster alarm in stage mode
	/// when the stage manager asks for it.
	/// </summary>
	public void HideMissionDescPanelAndCheckMonsterLevelUp() {
		ToggleMissionDescPanel(false);
		UIMissionController.ContinueGame();

		if (!GameManager.isEndlessMode && StageManager.instance != null && StageManager.instance.doShowStrongerMonsterAlarm) {
			PlayStrongerMonsterAlarm();
		}
	}
	
	public static void ToggleMissionDescPanel(bool isShown = true) {
		if (missionDescPanelGO != null) {
			missionDescPanelGO.SetActive(isShown);
		}

		// Read after the panel is toggled. When shown, the pause state decides the buttons: OK
		// when running, Continue when paused.
		bool isPaused = GameState.state == CurrentGameState.GamePause;

		if (isShown) {
			okBtn.SetActive(!isPaused);
			continueBtn.SetActive(isPaused);
			
			// While tutorial stages are not cleared, Continue takes OK's place and the
			// back-to-menu button is left as it is. Otherwise back-to-menu shows only when paused
			// and Continue returns to its original position.
			if (!GameManager.isEndlessMode && StageManager.instance != null && StageManager.instance.hasNotClearedTutorialStages) {
				continueBtn.transform.position = okBtn.transform.position;
			}
			else {
				backToMenuBtn.SetActive(isPaused);
				continueBtn.transform.position = oriPosition_ContinueBtn;
			}
		}
	
		if (!isShown) {
			// Hiding the panel outside pause turns pausing back on.
			if (!isPaused && !UIMissionController.allowPause) {
				UIMissionController.allowPause = true;
			}
		}
	}
	
	public static void SetMissionDescLabel(string txt) {
		missionDescLabel.text = txt;
	}
	
	public static void PlayStrongerMonsterAlarm() {
		// Acts only when the alarm is inactive, so the stage record is written once for each
		// activation.
		if (strongerMonstersAlarmRootGO != null && !strongerMonstersAlarmRootGO.activeSelf) {
			strongerMonstersAlarmRootGO.SetActive(true);

			if (StageManager.instance != null) {
				StageManager.WriteStrongerMonsterAlarmActivatedOnCurrentStage();
			}
		}
	}

	public static void DisableStrongerMonstersAlarm() {
		// Only deactivates an alarm that is active; a missing root is ignored.
		if (strongerMonstersAlarmRootGO != null && strongerMonstersAlarmRootGO.activeSelf) {
			strongerMonstersAlarmRootGO.SetActive(false);
		}	
	}
	
	#endregion

}

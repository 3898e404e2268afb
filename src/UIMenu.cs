/*
 * Drives the main menu panel as a singleton: Awake stores the instance that every static member
 * reads, so static calls fail before Awake has run. GameToPrepareGameScene and GameToMenu both
 * start with PostGameMenuReset, which restores time scale, camera, lands, skills and the hidden
 * character. After that reset, one path starts a coroutine that chooses and preloads a stage, and
 * the other enters the main menu state. A background mask works as a click-to-close layer: showing
 * it can replace its click handlers, and hiding it clears them. CheckMinionsCanLoot picks a hint
 * bubble's sprite and scale from the best loot among friends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIMenu : MonoBehaviour
{
	public static UIMenu instance;
	public GameObject backgroundMaskGO;

	public static UIPanel myPanel
	{
		get
		{
			// Looks the component up on every access rather than caching it.
			return instance.GetComponent<UIPanel>();
		}
	}

	public static bool isBackgroundMaskShown
	{
		get
		{
			return instance.backgroundMaskGO.activeSelf;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	private void OnEnable()
	{
		AudioManager.instance.MainMenuBMG ();
	}

	private void Start()
	{
		MainCharacter.gamePlayGO.SetActive (false);
	}

	public static void Toggle(bool isShown = true)
	{
		instance.gameObject.SetActive(isShown);
	}

	public static void ShowMainMenu()
	{
		GameState.SwitchState_Enter (CurrentGameState.MainMenu);
		if(TutorialHolder.tuteHolder != null){
			UIGamePlay.logoAnimator.SetBool("InGame", false);
		}
		ToggleBackgroundMask (isShown: false);
	}

	public static void ToggleBackgroundMask ()
	{
		// Passing null callbacks shows the mask without touching its existing onClick handlers.
		ToggleBackgroundMask (true, null);
	}

	// close the current menu
	public static void ToggleBackgroundMask (bool isShown, params EventDelegate.Callback[] onExitCallbacks)
	{
		// toggle the actual mask
		instance.backgroundMaskGO.SetActive  (isShown);

		// and handle onclicks as required
		if (isShown) {
			// If no callbacks are given, the previous handler list stays in place and still fires.
			if (onExitCallbacks != null && onExitCallbacks.Length > 0) {
				List<EventDelegate> delegates = new List<EventDelegate> ();
				foreach (EventDelegate.Callback ed in onExitCallbacks)
					delegates.Add (new EventDelegate (ed));
				
				// Replaces the whole list rather than appending, so handlers from an earlier show
				// are dropped.
				instance.backgroundMaskGO.GetComponent<UIEventTrigger> ().onClick = delegates;
			}
		} else {
			// Clearing on hide means a later show without callbacks starts with no handlers.
			instance.backgroundMaskGO.GetComponent<UIEventTrigger> ().onClick.Clear ();
		}
	}
	
	public void GameToPrepareGameScene()
	{
		// lazy setup to make sure we can verify whether endless mode was enabled or not
		if (StageManager.currentStage.id == new Vector3(99f, 99f, 99f))
		{
			// Runs before the reset, so a current stage whose id equals (99,99,99) switches the
			// generator to endless mode.
			LandsGeneratorStageMode.instance.EnableEndlessMode();
		}


		// first, reset everything
		PostGameMenuReset();
		Toggle(true);

		StartCoroutine(StartGameCoroutine());
	}

	private void PostGameMenuReset()
	{
		// speed
		Time.timeScale = 1;

		// main character
		MainCharacter.gamePlayGO.SetActive(false);

		// camera
		GameCamera.instance.ResetGameCamera(false, false);
		GameCamera.instance.ResetPosition();

		// The camera is locked before the second ResetPosition call, so that call runs with the
		// lock on.
		GameCamera.instance.locked = true;	
		GameCamera.instance.ResetPosition();


		// lands
		if(LandsGenerator.instance != null) LandsGenerator.instance.Reset();

		// skills
		SkillManager.Toggle(false);

		// UI
		UIMenu.Toggle(true);
	}

	// we need to be able to iterate as many times as we'd like to, I think.
	IEnumerator StartGameCoroutine()
	{
		// largely from prepareforgamestart
		if(SkillManager.selfStart == false)
		{
			// Only plays that are not self-started are counted.
			GameManager.totalGamePlayed++;
		}
		ToggleBackgroundMask (false);

		// The deck is copied into the skills before the prepare screen is shown.
		CardDeck.SetDeckCardsToSkills ();
		
		UIPrepareGame.Toggle(true);

		if (UIStatsShare.doPlayNextStage) {
			// keep using server id lookups if we're progressing from server
			int nextServerID = StageManager.currentStage.serverId + 1;
			// Stages are found by server id, so serverId 7 looks up stage 8.
			StageManager.SelectStage(StageDatabase.GetStage(nextServerID).id);
		}
		else {
			// just repeating, so id is fine.
			StageManager.SelectStage(StageManager.currentStage.id);
		}
		// Preloading follows selection, so it loads whichever stage was just chosen.
		LandsGeneratorStageMode.instance.PreloadStage();
		if(UIPrepareGame.showFriendCards){
			// freeze until the friends are displayed
			while(UIFriendItems.instance.displayed == false){
				// Polls once per frame and only finishes after the friend items report they are
				// displayed.
				yield return null;
			}
		}
	}

	public void GameToMenu()
	{
		// cleanup
		// this is super messy.. a.. lot of kow redundancy/not dfine when to do the resetting stage

		// mainmenu, basically
		PostGameMenuReset();

		UIStatusBar.SwitchMode(false);

		GameState.SwitchState_Enter (CurrentGameState.MainMenu);
		UIFrontpage.SetCharacterToFrontpage();
	}

	public void ShowMinions ()
	{
		UIStatusBar.Toggle (false);
		Toggle (false);
		UIRank.instance.Toggle (true);
	}

	public void CheckMinionsCanLoot ()
	{
		// Found by hierarchy path, so renaming any object on this path makes the lookup fail.
		Transform bubbleTF = UIMenuBar.instance.transform.Find ("Buttons/Rank/RankHintHolder/RankHint");
		// Resetting the scale first keeps the multipliers below from compounding across calls.
		bubbleTF.localScale = Vector3.one;
		UISprite bubbleSprite = bubbleTF.GetComponent<UISprite> ();

		// Each loot type maps to a rank from 1 to 6, and Max keeps the highest. For example, one
		// coin minion and one gem minion give 5.
		int mostValuableLoot = 0;
		foreach (PlayerStats minionPS in MyInfo.friendStatsList) {
			if (!minionPS.isMinion || !minionPS.minionLoot.canLoot) {
				continue;
			}
			switch (minionPS.minionLoot.type) {
			case MinionLoot.Type.Coin:
				mostValuableLoot = Mathf.Max (mostValuableLoot, 1);
				break;
			case MinionLoot.Type.MoneyBagSmall:
				mostValuableLoot = Mathf.Max (mostValuableLoot, 2);
				break;
			case MinionLoot.Type.MoneyBagMedium:
				mostValuableLoot = Mathf.Max (mostValuableLoot, 3);
				break;
			case MinionLoot.Type.MoneyBagBig:
				mostValuableLoot = Mathf.Max (mostValuableLoot, 4);
				break;
			case MinionLoot.Type.Gem:
				mostValuableLoot = Mathf.Max (mostValuableLoot, 5);
				break;
			case MinionLoot.Type.Common:
			case MinionLoot.Type.Uncommon:
			case MinionLoot.Type.Rare:
			case MinionLoot.Type.Platinum:
				mostValuableLoot = Mathf.Max (mostValuableLoot, 6);
				break;
			}
		}

		// A rank of zero means no minion can loot right now, so the bubble is hidden.
		if(mostValuableLoot <= 0) {
			bubbleTF.gameObject.SetActive(false);
		}
		else{
			bubbleTF.gameObject.SetActive(true);
			switch(mostValuableLoot) {
			case 1:
				bubbleSprite.spriteName = "common_coin";
				bubbleSprite.MakePixelPerfect ();
				bubbleTF.localScale *= 1.2f;
				bubbleSprite.MakePixelPerfect ();
				break;
			case 2:
			case 3:
			case 4:
				bubbleSprite.spriteName = "common_money_bag";
				bubbleSprite.MakePixelPerfect ();
				if (mostValuableLoot == 2) {
					bubbleTF.localScale *= 0.8f;
				}
				if (mostValuableLoot == 3) {
					// A medium money bag keeps the pixel-perfect scale unchanged.
					bubbleTF.localScale *= 1.0f;
				}
				if (mostValuableLoot == 4) {
					bubbleTF.localScale *= 1.2f;
				}
				break;
			case 5:
				bubbleSprite.spriteName = "common_pball";
				bubbleSprite.MakePixelPerfect ();
				bubbleTF.localScale *= 1.4f;
				break;
			case 6:
				bubbleSprite.spriteName = "card_back";
				bubbleSprite.MakePixelPerfect ();
				// All four card loot types share rank 6 and show the card back at half scale.
				bubbleTF.localScale *= 0.5f;
				break;
			}
		}
	}
}

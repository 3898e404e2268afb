/*
 * Runs the pre-game screen. Toggle(true) dresses the character, shows feature panels by stage
 * progress, sets the random-clothing button and enters the PrepareGame state. Hide cleans up shop
 * and medal UI and returns to the menu. Random clothing has a four-hour cooldown checked against
 * server time, and the last use is stored in PlayerPrefs. StartGame spends stamina, through the
 * server in server mode or locally otherwise, and then launches play either through the selected
 * friend row or directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPrepareGame : MonoBehaviour
{
	public static UIPrepareGame instance;
	public Transform spotlightTF;
	public Transform spotlightButtonsTF;
	public Transform spotlightBoyHolderTF;
	public Transform confirmBoyHolderTF;

	public GameObject randomClothesConfirmPanelGO;
	public GameObject randomClothesButtonStarGO;
	public UISprite randomClothesButtonSprite;

	/// <summary>
	/// Holds the default DateTime until ReadLastRandomClothingTime loads it from PlayerPrefs.
	/// </summary>
	private DateTime lastRandomClothingTime;
	private bool canRandomClothing
	{
		get
		{
			if (!ServerManager.isServerTimeObtained) return false;
			// False until server time is known. A last use at 10:00 allows the next one once
			// server time passes 14:00.
			return ServerManager.serverTime > lastRandomClothingTime.AddHours(4);
		}
	}

	/* rules */
	public static bool showFriendCards { get { return StageManager.isAllStagesCleared || StageManager.latestUnlockedStageServerId >= 1; } }
	/// <summary>
	/// True only while stage 1 is the latest unlocked, which is the point where showFriendCards
	/// first turns true.
	/// </summary>
	public static bool isFirstTimeShowFriendCards { get { return StageManager.latestUnlockedStageServerId == 1; } }
	public static bool showConsumableItems { get { return StageManager.isAllStagesCleared || StageManager.latestUnlockedStageServerId >= 2; } }
	/// <summary>
	/// True only at stage 2, which is where showConsumableItems first turns true.
	/// </summary>
	public static bool isFirstTimeShowConsumableItems { get { return StageManager.latestUnlockedStageServerId == 2; } }

	void Awake()
	{
		instance = this;
		transform.Find("UI").camera.enabled = true;
		transform.localPosition = Vector3.zero;
	}

	void Start()
	{
		Toggle(false);
	}

	public static void Toggle(bool isShown = true) 
	{
		instance.gameObject.SetActive(isShown);

		if (isShown)
		{
			instance.Initialize();
			UIFrontpage.ResetNewCardsCount();
			UIStatusBar.SwitchMode(true);
			UIFrontpage.ToggleAll(false);
			AudioManager.PlayCharacterAudio(string.Empty);
		}
	}

	/// <summary>
	/// Also passed as the clothing shop's callback and called when the confirm panel closes, so the
	/// character is re-parented and reset each time.
	/// </summary>
	public void Initialize()
	{
		ClothingChanger.instance.ParentToUI(spotlightBoyHolderTF);
		ClothingChanger.instance.Reset(ShopItemType.None, true, true);
		CheckShowPanels();
		ToggleRandomClothingButton(canRandomClothing);
		GameState.SwitchState_Enter(CurrentGameState.PrepareGame);
	}

	/// <summary>
	/// Scatters ten sparkles across the spotlight texture, using offsets within half its width and
	/// height, scales of 0.5 to 1 and animation speeds of 0.2 to 2.
	/// </summary>
	void CreateSparkles()
	{
		UITexture spotlightTexture = spotlightTF.GetComponent<UITexture>();
		int nSize = spotlightTexture.width / 2;
		int nCenter = spotlightTexture.height / 2;

		GameObject sparkle = AssetBundleManager.LoadPrefab("Sparkle", true);
		GameObject sparkles = spotlightTF.Find("Sparkles").gameObject;

		for (int i = 0; i < 10; i++)
		{
			GameObject obj = NGUITools.AddChild(sparkles, sparkle);
			Transform trans = obj.transform;
			trans.localPosition = new Vector3(UnityEngine.Random.Range(-nSize, nSize), UnityEngine.Random.Range(-nCenter, nCenter), 0);
			trans.localScale = new Vector3(UnityEngine.Random.Range(0.5f, 1f), UnityEngine.Random.Range(0.5f, 1f), 0);
			trans.Find("Sprite").GetComponent<AnimationSpeed>().speed = UnityEngine.Random.Range(0.2f, 2f);
		}
	}

	void CheckShowPanels()
	{
		UIFriendItems.Toggle(showFriendCards);
		UIConsumableItems.Toggle(showConsumableItems);
	}

	public static void ReadLastRandomClothingTime()
	{
		// The value is stored as a DateTime.ToBinary string. With no saved key, it falls back to
		// server time minus 5 hours, which is past the cooldown, so random clothing is available.
		instance.lastRandomClothingTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("LastRandomClothingTime", ServerManager.serverTime.AddHours(-5).ToBinary().ToString())));
	}

	public void ToggleRandomClothingButton(bool isEnabled)
	{
		instance.randomClothesButtonSprite.spriteName = isEnabled ? "friend_booster_btn_orange" : "friend_booster_btn_grey";
		instance.randomClothesButtonStarGO.SetActive(isEnabled);
	}

	public void ShowClothingShop()
	{
		if (UIFrontpage.isLockShop)
		{
			UIConfirm.ShowShopIsLocked();
			return;
		}
		
		UIShop.ShowClothingShop(Initialize);
	}

	public void ShowRandomClothingConfirm()
	{
		if (!canRandomClothing) return;

		randomClothesConfirmPanelGO.SetActive(true);
		ClothingChanger.instance.ParentToUI(confirmBoyHolderTF);
		// The set is picked once and cached on ClothingChanger, so reopening the panel shows the
		// same outfit.
		if (ClothingChanger.randomClothingItems == null)
		{
			ClothingChanger.randomClothingItems = ClothingDatabase.RandomClothesSetUnowned();
		}
		foreach (ClothingItem clothing in ClothingChanger.randomClothingItems)
		{
			ClothingChanger.instance.Wear(clothing, true);
		}
	}

	void HideRandomClothingConfirm()
	{
		Initialize();
		randomClothesConfirmPanelGO.SetActive(false);
	}
	
	public void ConfirmRandomClothing()
	{
		// Hiding calls Initialize, which resets the clothes and re-evaluates the button before the
		// timestamp is saved. The outfit is then worn again and the button is greyed explicitly.
		HideRandomClothingConfirm();

		foreach (ClothingItem clothing in ClothingChanger.randomClothingItems)
		{
			ClothingChanger.instance.Wear(clothing, true);
		}

		// Saving server time and rereading it makes canRandomClothing false for the next four
		// hours.
		PlayerPrefs.SetString("LastRandomClothingTime", ServerManager.serverTime.ToBinary().ToString());
		ReadLastRandomClothingTime();
		ToggleRandomClothingButton(false);
	}

	public void CancelRandomClothing()
	{
		// Cancelling resets the clothes without saving a timestamp, so the cooldown is not used.
		ClothingChanger.instance.Reset(ShopItemType.None, true, true);
		ClothingChanger.instance.ParentToUI(spotlightBoyHolderTF);
		randomClothesConfirmPanelGO.SetActive(false);
	}

	public void StartGame()
	{	
		StartCoroutine(StartGameCoroutine());
		UIConsumableItems.SetConsumableItemRowsInGame();
		if (UIMissionController.instance != null)
		{
			UIMissionController.instance.SetMissionDescPanel();
		}
	}

	IEnumerator StartGameCoroutine()
	{
		if (ServerSettings.SERVER_MODE)
		{	
			UILoadingDialogue.Show("UIStageRow:StartGameCoroutine");
			bool isAllowed = true;
			// isAllowed stays true unless the callback reports false.
			yield return StartCoroutine(ServerManager.instance.PostSpendStamina(value => isAllowed = value));
			if (!isAllowed)
			{
				UILoadingDialogue.Hide();
				UIStatusBar.PlayStaminaAnim();
				UIConfirm.ShowNoStamina(UIStatusBar.DoShowStaminaShop, null);
				StaminaManager.instance.Start();
				// The loading overlay is hidden before the no-stamina dialogue on this path.
				yield break;
			}
			if (ServerSettings.SERVER_MODE)
			{
				UILoadingDialogue.Hide();
			}
		}
		else
		{
			StaminaManager.SpendStamina(1);
			GameAnalytics.UseEnergy();
		}

		if (PetDisplayer.instance != null)
		{
		    PetDisplayer.instance.UnMount();    
		}

		// A selected friend row with stats starts the game through its own OnClick. Otherwise
		// booster stats are cleared, skills are built from the deck and the game starts here.
		if (UIFriendItems.currentFriendsRow != null && UIFriendItems.currentFriendsRow.playerStats != null)
		{
			UIFriendItems.currentFriendsRow.OnClick();
		}
		else
		{
			UIFriendItems.boosterFriendStats = null;
			CardDeck.SetDeckCardsToSkills();
			SkillManager.Initialize();
			GameManager.StartGame();
			Toggle(false);
		}

		CharacterManager.ToggleRootCharacters(false);
	}

	public void DoHide()
	{
		// Outside endless mode, leaving is blocked while tutorial stages remain uncleared.
		if (!GameManager.isEndlessMode && StageManager.instance != null && StageManager.instance.hasNotClearedTutorialStages)
		{
			UIConfirm.ShowGoBackFromPrepareSceneIsLocked();
			return;
		}
		
		Hide();
	}

	public static void Hide()
	{
		UIShop.CleanUp();
		UIMedals.CleanUp();
		Toggle(false);
		UIFrontpage.ToggleAll(true);
		UIFrontpage.ResetNewCardsCount();
		MissionManager.instance.ResetAll();
		UIMenu.instance.GameToMenu();
		if (LandsGenerator.endlessMode)
		{
			LandsGenerator.instance.DisableEndlessMode();
		    UIFrontpage.ToggleDisableMask(false);
		    if (AudioManager.instance != null) AudioManager.instance.StopUISound(AudioManager.UISoundEffect.Mechabird);
		}
	    else
	    {
	        UIMenu.instance.GameToMenu();
	    }
    }

	void ShowClothShoppingTutorial()
	{
		// The clothes tutorial appears only when exactly two games have been played.
		if (GameManager.totalGamePlayed == 2)
		{
			Instantiate(AssetBundleManager.LoadPrefab("tutorials", "Tutorial_FriendItems_BuyClothes", true));
		}
	}
}

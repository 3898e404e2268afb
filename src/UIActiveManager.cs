/*
 * Controls which menu panels are active and runs the startup popup chain. On the first Update,
 * Initialize records the menu camera's active panels and the gameplay camera's active children,
 * and hides most of those children. After that, CheckMainMenu regularly turns off menu panels that
 * sit off screen and turns them back on when they return, except during gameplay states. The
 * static callbacks run in a chain: logo, server status, version check, lottery, promotion, daily
 * missions, friend requests, main menu. Each step either shows a panel and stops, or calls the
 * next step. They reach shared state through instance, so Awake must have run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RenmeVia;

public class UIActiveManager : MonoBehaviour
{
	/// <summary>
	/// Minimum delay in seconds before each CheckMainMenu call.
	/// </summary>
	private const float CHECKING_INTERVAL = 0.01f;
	
	public static UIActiveManager instance;
	/// <summary>
	/// When true, OnLotteryHide and OnDailyMissionHide continue the full startup chain. When false,
	/// they go straight to the main menu. Awake resets it to true.
	/// </summary>
	public static bool isAtGameStart = true;
	public static bool showStatsOnMainMenu = false;

	/// <summary>
	/// Menu panels recorded by Initialize; CheckActivity turns each one on or off by its screen
	/// position.
	/// </summary>
	private static Transform[] mainMenuChildrenTFs;
	private static Transform menuSceneCameraTF;
	
	private static Transform gamePlayUICameraTF;
	/// <summary>
	/// Gameplay children that were active during Initialize, including the ones it then hid, so
	/// ToggleGamePlayUI can show them again.
	/// </summary>
	private static Transform[] gamePlayUIChildrenTFs;
	private static Transform eventHolderTF;

	public bool debugMode;

	/// <summary>
	/// Panels left out of mainMenuChildrenTFs, so screen checks never turn them back on;
	/// DisableSpecialGUI hides them.
	/// </summary>
	private static List<Transform> excludeTFsList = new List<Transform>();
	
	/// <summary>
	/// Zero means no check is scheduled.
	/// </summary>
	private float _nextCheckTime;
	
	private bool _isInitialized;
	
	
	#region MonoBehaviour functions

	private void Awake()
	{
		instance = this;
		
		isAtGameStart = true;
		showStatsOnMainMenu = false;
	}
	
	private void Start()
	{
		// Needs the UIMedals, UIStats, UILibrary instances and UIGamePlay.eventHolderGO to be set
		// before this Start runs.
		excludeTFsList = new List<Transform>() {
			UIMedals.instance.transform,
			UIStats.instance.transform,
			UILibrary.instance.transform
		};
		
		eventHolderTF = UIGamePlay.eventHolderGO.transform;
	}
	
	private void Update()
	{
		if (!_isInitialized) {
			Initialize();
		}
		
		if (!_isInitialized) {
			return;
		}
		
		// Update sets this back to 0 after each check, so the next frame schedules a new check.
		// Checks therefore run at most every other frame and at least 0.01 s apart.
		if (_nextCheckTime == 0) {
			_nextCheckTime = Time.time + CHECKING_INTERVAL;
		}
		
		if (Time.time >= _nextCheckTime) {
			CheckMainMenu();
			_nextCheckTime = 0;
		}
	}
	
	#endregion
	
	
	

	#region Child Transforms
	
	/// <summary>
	/// Called from Update, so Start has already filled excludeTFsList before the menu scan reads
	/// it. If UIMenu or UIGamePlay has no instance, the matching array keeps its previous value.
	/// </summary>
	private void Initialize()
	{
		List<Transform> tempList = new List<Transform>();
		
		if (UIMenu.instance != null) {
			menuSceneCameraTF = UIMenu.instance.transform.Find("Camera");
			// Skips the four named panels, inactive children and excluded panels.
			foreach (Transform child in UIMenu.instance.transform.Find("Camera/AnchorCenter")) {
				if (child.name == "WorldMap"
				|| child.name == "StatusBar"
				|| child.name == "FrontpagePanel"
				|| child.name == "PromotionPanel"
				) {
					// Do nothing
				} else {
					if (child.gameObject.activeSelf && !excludeTFsList.Contains(child)) {
						tempList.Add(child);
					}
				}
			}
			mainMenuChildrenTFs = tempList.ToArray();
			tempList.Clear();
		}
		
		
		if (UIGamePlay.instance != null) {
			gamePlayUICameraTF = UIGamePlay.instance.transform.Find("Camera");
			// Each active child is recorded before being hidden; OffInGame and EventHolder stay
			// visible. Inactive children never join the list.
			foreach (Transform child in gamePlayUICameraTF.transform) {
				if (child.gameObject.activeSelf) {
					tempList.Add(child);
					
					if (child.name != "OffInGame" && child.name != "EventHolder")
					{
						child.gameObject.SetActive(false);
					}
				}
			}
			gamePlayUIChildrenTFs = tempList.ToArray();
			tempList.Clear();
		}
		
		// Unity's Invoke finds the method by its name string, so renaming DisableSpecialGUI makes
		// this call silently do nothing.
		Invoke("DisableSpecialGUI", 0.5f);
		_isInitialized = true;
	}
	#endregion




	#region Callback functions
	
	public static void OnLogoFinish()
	{
		if (instance.debugMode) Debug.Log("UIActiveManager:OnLogoFinish()");
		
		
		if (UIGamePlay.instance != null) {
			UIGamePlay.instance.SetCameraToTop();
		}
		
		
		if (GameManager.isNewInstall || NetworkManager.isOffline) { // if new install or offline mode, start loading without much server checking
			
			GameState.SwitchState_Enter(CurrentGameState.MainMenu);
			
		} else {	// if not new install, wait for server status ready before next step
			
			// Runs as a coroutine on the instance, so stopping or destroying the instance ends the
			// wait.
			instance.StartCoroutine(instance.WaitForServerStatusReady());
		}
	}
	
	
	
	/// <summary>
	/// Polls every 0.2 s for up to 5 unscaled seconds, which ignore timeScale. If an update is
	/// required, it shows the notice and ends the chain here.
	/// </summary>
	private IEnumerator WaitForServerStatusReady()
	{
		if (instance.debugMode) Debug.Log("UIActiveManager:WaitForServerStatusReady()");
		
		if (!ServerManager.isServerStatusObrained) {
			UILoadingDialogue.Show("UIActiveManager:WaitForServerStatusReady", -1, null);
			
			float timeout = Time.unscaledTime + 5f;
			while (Time.unscaledTime <= timeout) {
				if (ServerManager.isServerStatusObrained) {
					if (ServerHelper.isRequiredUpdate) {
						UILoadingDialogue.Hide();
						ServerHelper.ShowUpdateVersionRequired();
						yield break;
					} else {
						break;
					}
				}
				
				yield return new WaitForSeconds(0.2f);
			}
			
			// Reached on timeout, or when the status arrived without a required update; the chain
			// continues either way.
			UILoadingDialogue.Hide();
			
		} else if (ServerHelper.isRequiredUpdate) {
			ServerHelper.ShowUpdateVersionRequired();
			yield break;
		}
		
		OnVersionUpdateRequiredFinish();
	}
	
	public static void OnVersionUpdateRequiredFinish()
	{
		if (instance.debugMode) Debug.Log("UIActiveManager:OnVersionUpdateRequiredFinish()");
		
		// Offline mode skips the lottery wait entirely.
		if (!NetworkManager.isOffline) {
			instance.StartCoroutine(instance.WaitForLotteryReadyCoroutine());
		}
		else {
			OnLotteryHide();
		}
	}
	
	
	
	/// <summary>
	/// When both server time and lottery are already ready and a free draw exists, the lottery
	/// opens at once. When either is missing, it polls up to 5 s. A timeout, or readiness without a
	/// free draw, falls through to OnLotteryHide.
	/// </summary>
	private IEnumerator WaitForLotteryReadyCoroutine()
	{
		if (instance.debugMode) Debug.Log("UIActiveManager:WaitForLotteryReadyCoroutine()");
		
		if (ServerManager.isServerTimeObtained && !UILottery.hasFreeDraw) {	// server done, but no event, exit...
			OnLotteryHide();
			yield break;
		}
		
		// Shows the loading dialog only while server time or lottery readiness is still missing.
		if (!ServerManager.isServerTimeObtained || !UILottery.isLotteryReady) {
			UILoadingDialogue.Show("UIActiveManager:WaitForLotteryReadyCoroutine", -1, null);
			
			float timeout = Time.unscaledTime + 5f;
			while (Time.unscaledTime <= timeout) {
				if (ServerManager.isServerTimeObtained && UILottery.isLotteryReady) {
					if (UILottery.hasFreeDraw) {
						UILoadingDialogue.Hide();
						// NOTE: If there is no free draw OnLotteryHide function will be triggered
						UILottery.Toggle(true);
						yield break;
					} else {
						break;
					}
				}
				
				yield return new WaitForSeconds(0.2f);
			}
			
			UILoadingDialogue.Hide();
			
		} else if (UILottery.hasFreeDraw) {
			// NOTE: If there is no free draw OnLotteryHide function will be triggered
			UILottery.Show();
			yield break;
		}
		
		OnLotteryHide();
	}
	
	
	public static void OnLotteryHide()
	{
		if (instance.debugMode) Debug.Log("UIActiveManager:OnLotteryHide()");
		
		// Every path out of the lottery step removes the menu's background mask first.
		UIMenu.ToggleBackgroundMask(false);
		
		if (isAtGameStart) {
			UIPromotion.Toggle(PromotionManager.isReady);
		}
		else {
			GameState.SwitchState_Enter(CurrentGameState.MainMenu);
		}
	}
	
	public static void OnPromotionHide()
	{
		if (instance.debugMode) Debug.Log("UIActiveManager:OnPromotionHide - DailyMissionManager.isReady: "+DailyMissionManager.isReady);
		
		// When daily missions are not ready, moves straight to the next step.
		if (DailyMissionManager.isReady) {
			DailyMissionManager.Toggle(true);
		}
		else {
			OnDailyMissionHide();
		}
	}
	
	public static void OnDailyMissionHide()
	{
		if (instance.debugMode) Debug.Log("UIActiveManager:OnDailyMissionHide()");
		
		// At game start, friend requests come next; otherwise the chain ends in the main menu.
		if (isAtGameStart) {
			if (UIFriendRequests.isReady) {
				UIFriendRequests.Toggle(true);
			}
			else {
				OnFriendRequestHide();
			}
		}
		else {
			GameState.SwitchState_Enter(CurrentGameState.MainMenu);
		}
	}
	
	public static void OnFriendRequestHide()
	{
		if (instance.debugMode) Debug.Log("UIActiveManager:OnDailyMissionHide()");
		
		GameState.SwitchState_Enter(CurrentGameState.MainMenu);
	}
	
	#endregion


	#region Update
	
	/// <summary>
	/// Game, Ending, GamePause and PrepareGame count as gameplay; in any other state the menu
	/// panels are checked.
	/// </summary>
	private void CheckMainMenu()
	{
		if (GameState.state != CurrentGameState.Game
		&& GameState.state != CurrentGameState.Ending
		&& GameState.state != CurrentGameState.GamePause
		&& GameState.state != CurrentGameState.PrepareGame
		) {
			CheckActivity(mainMenuChildrenTFs, menuSceneCameraTF);
		}
	}
	
	/// <summary>
	/// Sprite panels are hidden when the right edge is more than 30 px left of the screen, the left
	/// edge is over 10 px past the right, the lower edge is below -30 or the upper edge is above
	/// Screen.height + 10. Width and height count as screen pixels. Example: width 200 centred at x
	/// = -140 gives -40 &lt; -30, so it is hidden.
	/// </summary>
	private void CheckActivity(Transform[] transList, Transform cameraHolder)
	{
		for (int i = 0; i < transList.Length; i++) {
			Vector3 screenPos = cameraHolder.camera.WorldToScreenPoint(transList[i].position);
			
			UISprite sprite = transList[i].GetComponent<UISprite>();
			
			if (sprite != null) {
				if (screenPos.x + sprite.width * 0.5f < -30
					|| screenPos.x - sprite.width * 0.5f > Screen.width + 10
					|| screenPos.y - sprite.height * 0.5f < -30
					|| screenPos.y + sprite.height * 0.5f > Screen.height + 10
				) {
					// Checking activeSelf first avoids calling SetActive on every tick.
					if (transList[i].gameObject.activeSelf) {
						transList[i].gameObject.SetActive(false);
					}
				}
				
				else {
					if (!transList[i].gameObject.activeSelf) {
						transList[i].gameObject.SetActive(true);
					}
				}
			}
			else {
				// Without a sprite, only the centre is tested against a half-screen margin.
				// Example: with Screen.width 1280, it is hidden when x < -640 or x > 1920.
				if (screenPos.x < -Screen.width * 0.5f
				    || screenPos.x > Screen.width * 1.5f
				    || screenPos.y < -Screen.height * 0.5f
				    || screenPos.y > Screen.height * 1.5f
				) {
					if (transList[i].gameObject.activeSelf) {
						transList[i].gameObject.SetActive(false);
					}
				}
				
				else {
					if (!transList[i].gameObject.activeSelf) {
						transList[i].gameObject.SetActive(true);
					}
				}
			}
		}
	}
	

	#endregion

	
	
	#region DisableSpecialGUI
	
	/// <summary>
	/// Runs half a second after Initialize through Invoke.
	/// </summary>
	private void DisableSpecialGUI()
	{
        UIMedals.instance.gameObject.SetActive(false);
        UIStats.instance.gameObject.SetActive(false);
        UILibrary.instance.gameObject.SetActive(false);
	}
	
	#endregion
	
	#region ToggleGamePlayUI
	
	/// <summary>
	/// Does nothing while ToggleSelf has disabled the component. Only entries whose state differs
	/// are changed.
	/// </summary>
	public static void ToggleGamePlayUI(bool isShown)
	{
		if (!instance.enabled) {
			return;
		}
		
		if (gamePlayUIChildrenTFs != null && gamePlayUIChildrenTFs.Length > 0) {
			for (int i = 0; i < gamePlayUIChildrenTFs.Length; i++) {
				if (gamePlayUIChildrenTFs[i].gameObject.activeSelf != isShown) {
					// While a tutorial is active, EventHolder is never hidden.
					if (gamePlayUIChildrenTFs[i] == eventHolderTF && TutorialManager.hasTutorialActive && !isShown) {
						continue;
					}
					
					gamePlayUIChildrenTFs[i].gameObject.SetActive(isShown);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Returns when offInGame is already active, so a call only changes it from inactive to
	/// isShown.
	/// </summary>
	public static void ToggleInGame(bool isShown = true)
	{
		if (instance == null || !instance.enabled || UIGamePlay.offInGame.activeSelf)
		{
			return;
		}
		
		UIGamePlay.offInGame.SetActive(isShown);
	}
	
	
	public static void ToggleSelf(bool isEnabled)
	{
		instance.enabled = isEnabled;
	}
	
	#endregion
}

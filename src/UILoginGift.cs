/*
 * Drives the login gift window, which has three tabs: a daily reward, a monthly calendar with 7,
 * 16 and 30 day streak rewards, and recharge (IAP) tier rewards. All state comes from
 * LoginGiftDatabase, above all monthlyCollectedFlag, whose character at index day-1 is '0' when
 * that day is uncollected and '1' to '4' when collected. The streak rewards are recorded as '2' to
 * '4'. Show checks network and data readiness and builds the panels once, lazily. Each Collect
 * method runs CollectRewardCoroutine, which posts to the server and, only on success, calls a
 * callback that updates the local flags and redraws the affected panel.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UILoginGift : MonoBehaviour
{
	public static UILoginGift instance;
	/// <summary>
	/// Selected recharge tier, shared by InitializeIAPRewardPanel, ShowIAPReward,
	/// UpdateIAPRewardPanel and the IAP collect methods.
	/// </summary>
	public static int currentIAPItemIndex = 0;
	
	/// <summary>
	/// DaysForFido subtracts this month's collected days from this.
	/// </summary>
	private const int FIDO_TOTAL_DAYS = 7;
	
	public GameObject monthlyRewardsSlotPrefab;
	
	public Transform dailyRewardPanelTF;
	public Transform monthlyRewardsPanelTF;
	public Transform iapRewardsPanelTF;
	
	public UISprite dailyGiftSprite;
	public UILabel dailyAmountLabel;
	public GameObject dailyCollectBtnGO;
	public GameObject dailyCollectedGO;
	public GameObject monthlyRewardsGridGO;
	public Transform days7GiftPanelTF;
	public Transform days16GiftPanelTF;
	public Transform days30GiftPanelTF;
	
	public bool	debugMode;
	/// <summary>
	/// One bar per IAP_REQUIRE entry, cached in Awake from children named "Bar/1" to "Bar/N".
	/// </summary>
	private static Transform[] _iapRewardsBarTFs;
	/// <summary>
	/// Set by InitializeMonthlyRewardSlots and read by CenterOnTodayCoroutine.
	/// </summary>
	static Transform _todaySlotTF;
	
	/// <summary>
	/// Show calls Initialize only while this is false, so the monthly slots are built once per
	/// instance.
	/// </summary>
	private bool initialized = false;
	
	void Awake()
	{
		instance = this;
		_iapRewardsBarTFs = new Transform[LoginGiftDatabase.IAP_REQUIRE.Length];
		for (int i = 0; i < LoginGiftDatabase.IAP_REQUIRE.Length; ++i)
		{
			_iapRewardsBarTFs[i] = iapRewardsPanelTF.Find("Bar/" + (i + 1));
			// Tier 0 keeps its own description text; later tiers show their required amount.
			if (i > 0)
			{
				iapRewardsPanelTF.Find("Bar/" + (i + 1) + "/Description").GetComponent<UILabel>().text = "" + LoginGiftDatabase.IAP_REQUIRE[i];
			}
		}
	
		dailyRewardPanelTF.gameObject.SetActive(false);
		monthlyRewardsPanelTF.gameObject.SetActive(false);
		iapRewardsPanelTF.gameObject.SetActive(false);
		instance.transform.localPosition = Vector3.left * 15f;
		// Deactivates the window until Show. Toggle(false) does not enter a game state, but it
		// still triggers OnDisable.
		Toggle(false);
	}
	
	void OnEnable()
	{
		if (debugMode)
			Debug.Log("UILoginGift:OnEnable()");
		// Picks the opening tab: daily if collectable, else IAP if collectable, else monthly,
		// centred on today. Without collected info it falls back to daily.
		if (LoginGiftDatabase.isCollectedInfoObtained)
		{
			if (LoginGiftDatabase.isDailyCollectable)
				transform.Find("Tabs/TabDaily").GetComponent<UIPanelTab>().OnClick();
			else if (LoginGiftDatabase.isIAPCollectable)
				transform.Find("Tabs/TabIAP").GetComponent<UIPanelTab>().OnClick();
			else
			{
				transform.Find("Tabs/TabMonthly").GetComponent<UIPanelTab>().OnClick();
				CenterOnToday();
			}
		}
		else
		{
			transform.Find ("Tabs/TabDaily").GetComponent<UIPanelTab>().OnClick();
		}
	}
	
	void Initialize()
	{
		if (debugMode)
			Debug.Log("UILoginGift:Initialize()");
		// Order matters: the monthly slots set _todaySlotTF, and the IAP panel needs the bars
		// cached in Awake.
		UpdateDailyRewards();
		
		InitializeMonthlyRewardSlots();
		UpdateInARowRewards();
	
		InitializeIAPRewardPanel();
		initialized = true;
	
		if (debugMode)
			Debug.Log("UILoginGift:Initialize - done");
	}
	
	public static void CheckReadyToShow()
	{
		// Passed to the need-internet dialog as its readiness check. It sets the flag true only
		// when server time, the database and the collected info are all available.
		GameManager.isInternetCheckSuccessReady = ServerManager.isServerTimeObtained && LoginGiftDatabase.isReady && LoginGiftDatabase.isCollectedInfoObtained;
	}
	
	public static void Show()
	{
		if (instance.debugMode)
			Debug.Log("DailyGift:Show()");
		// When offline or the data is not ready, it requests a checksum check if online, then
		// offers Show again as the retry action.
		if (NetworkManager.isOffline || !LoginGiftDatabase.isReady || !LoginGiftDatabase.isCollectedInfoObtained)
		{
			if (!NetworkManager.isOffline)
			{
				ServerManager.CheckLoginGiftDatabaseChecksums();
			}
			UIConfirm.ShowNeedInternet(Show, CheckReadyToShow);
		}
		else
		{
			if (!instance.initialized)
				instance.Initialize();
			
			UIFrontpage.ToggleAll(false);
			UIStatusBar.SwitchMode(true);
			// Clicking the background mask closes the window through Hide.
			UIMenu.ToggleBackgroundMask(true, Hide);
			Toggle(true);
		}
	}
	
	public void DoHide()
	{
		Hide();
	}
	
	public static void Hide()
	{
		UIFrontpage.ToggleAll(true);
		Toggle(false);
		UIMenu.ShowMainMenu();
	}
	
	public static void Toggle(bool isEnabled = true)
	{
		// Activation fires OnEnable, which picks a tab; deactivation fires OnDisable.
		instance.gameObject.SetActive(isEnabled);
		
		if (isEnabled)
			GameState.SwitchState_Enter(CurrentGameState.LoginGift);
	}
	
	static void UpdateDailyRewards()
	{
		instance.dailyGiftSprite.spriteName = LoginGiftDatabase.dailyLoginItem.iconSpriteName;
		instance.dailyAmountLabel.text = "x" + LoginGiftDatabase.dailyLoginItem.prizeAmount;

		instance.dailyCollectBtnGO.SetActive(LoginGiftDatabase.isDailyCollectable);
		instance.dailyCollectedGO.SetActive(!LoginGiftDatabase.isDailyCollectable);
	}

	[ContextMenu("LoginDebugPrinter")]
	public void LoginDebugPrinter()
	{
		Debug.LogError("Is today' gift collected: " + IsTodayCollected());
	}

	public static int DaysForFido()
	{
		// Example: 4 collected days returns 3. Nine collected days returns -2.
		int totalCollectedDays = GetTotalCollectedDays();
		return FIDO_TOTAL_DAYS - totalCollectedDays;
	}

	public static bool IsTodayCollected()
	{
		DateTime dt = ServerManager.serverTime;
		// Any character other than '0' counts as collected, including the streak values '2' to
		// '4'.
		return LoginGiftDatabase.monthlyCollectedFlag[dt.Day - 1] != '0';
	}
	
	public static int GetTotalCollectedDays()
	{
		int number = 0;
		DateTime dt = ServerManager.serverTime;
		// Counts day 1 through today inclusive.
		for (int i = 0; i < dt.Day; ++i)
		{
			if (LoginGiftDatabase.monthlyCollectedFlag[i] != '0')
				++number;
		}
		return number;
	}

	
	static void InitializeMonthlyRewardSlots()
	{
		TransformHelper.DestroyChildren(instance.monthlyRewardsGridGO.transform);
		DateTime dt = ServerManager.serverTime;
		int daysInMonth = DateTime.DaysInMonth(dt.Year, dt.Month);

		// currentDay counts collected days before today, not calendar days, so slot i holds the
		// i-th collected reward. Example: on day 10 with 6 of the first 9 days collected, slots 0
		// to 5 are ticked, slot 6 is today's and the rest are greyed.
		int currentDay = 0;
		for (int i = 0; i < dt.Day - 1; ++i)
		{
			if (LoginGiftDatabase.monthlyCollectedFlag[i] != '0')
			{
				++currentDay;
			}
		}
		
		// monthlyLoginItems needs at least daysInMonth entries. A null entry logs and returns
		// early, which skips the padding slots and Reposition.
		for (int i = 0; i < daysInMonth; ++i)
		{
			GameObject slotGO = NGUITools.AddChild(instance.monthlyRewardsGridGO, instance.monthlyRewardsSlotPrefab);
			slotGO.name = "Day " + (i + 1).ToString("D2");
			UILoginGiftSlot slotComponent = slotGO.GetComponent<UILoginGiftSlot>();

			if (LoginGiftDatabase.monthlyLoginItems[i] == null)
			{
				Debug.LogError("i = " + i + ", loyaltyItem == null");
				return;
			}

			slotComponent.rewardItem = LoginGiftDatabase.monthlyLoginItems[i];
			slotComponent.UpdateSlot(i);
			
			if (i < currentDay)
			{
				// Previously got
				slotComponent.ToggleTick();
			}
			else if (i == currentDay)
			{
				// Today's slot shows a collect button only if today's flag is still '0'; otherwise
				// it shows a tick.
				if (LoginGiftDatabase.monthlyCollectedFlag[dt.Day - 1] == '0')
				{
					slotComponent.ToggleCollect();
				}
				else
					slotComponent.ToggleTick();
			}
			else
			{
				slotComponent.ToggleGrey();
			}
			
			if (i == currentDay)
			{
				_todaySlotTF = slotComponent.transform;
				slotComponent.SetToday();
				slotComponent.GetComponent<UISprite>().color = new Color(1f, 0.94f, 0.608f, 1f);
			}
		}
		
		// Appends three empty cells named Day 50 to Day 52, with their children and sprite removed
		// and a bare UIWidget added, after the real days.
		for (int i = 0; i < 3; ++i)
		{
			GameObject slotGO = NGUITools.AddChild(instance.monthlyRewardsGridGO, instance.monthlyRewardsSlotPrefab);
			slotGO.name = "Day " + (i + 50).ToString("D2");
			TransformHelper.DestroyChildren(slotGO.transform);
			GameObject.Destroy(slotGO.GetComponent<UISprite>());
			slotGO.AddComponent<UIWidget>();
		}
		
		// Lays out all the slots added above in the grid.
		instance.monthlyRewardsGridGO.GetComponent<UIGrid>().Reposition();
	}
	

	// Display the 7 days panel, the 16 days panel and the 30days panel
	public static void SetInARowPanel(int index, Transform panelTF, string dayNumString = "")
	{
		// index 1 shows the tick, 2 the collect button, and 3 the grey button with dayNumString.
		// Any other value leaves all three hidden.
		GameObject tickGO = panelTF.Find("Tick").gameObject;
		GameObject btnCollectGO = panelTF.Find("BtnCollect").gameObject;
		GameObject btnGreyGO = panelTF.Find("BtnGrey").gameObject;

		tickGO.SetActive (false);
		btnCollectGO.SetActive(false);
		btnGreyGO.SetActive(false);

		switch (index)
		{
			case 1:
			tickGO.SetActive(true);
			break;
			
			case 2:
			btnCollectGO.SetActive(true);
			break;
			
			case 3:
			btnGreyGO.SetActive(true);
			Transform dayNumTF = panelTF.Find("BtnGrey/DayNum");
			if (dayNumTF != null)
				dayNumTF.GetComponent<UILabel>().text = dayNumString;
			break;
		}
	}
	
	public static void UpdateInARowRewards()
	{
		string flags = LoginGiftDatabase.monthlyCollectedFlag;
		DateTime curServerTime = ServerManager.serverTime;
		// Walks back from yesterday (index Day-2) to the latest uncollected day. After the +1, j
		// is the first day of the streak that runs up to yesterday. Example: on day 12 with only
		// index 0 as '0', j ends at 1, giving a 10-day streak, or 11 if today is collected. On day
		// 1 the loop is skipped and j becomes 0.
		int j = curServerTime.Day - 2;

		for (; j > -1; j--)
		{
			if (flags[j] == '0')
				break;
		}
		j += 1;

		bool got7Days = false;
		bool got16Days = false;
		bool got30Days = false;

		// A flag of '2', '3' or '4' inside the streak marks that tier as already claimed. The
		// character comparison makes a higher value also mark the lower tiers.
		for (int i = j; i < curServerTime.Day - 1; i++)
		{
			if (flags[i] >= '2')
				got7Days = true;
			if (flags[i] >= '3')
				got16Days = true;
			if (flags[i] >= '4')
				got30Days = true;
		}

		// Today's flag counts too, and got7Days is set here because the 16 and 30 day checks
		// depend on it.
		if (got7Days || flags[curServerTime.Day - 1] >= '2')
		{
			// got7Days
			got7Days = true;
			SetInARowPanel(1, instance.days7GiftPanelTF);
		}
		else
		{
			// Streak length through yesterday, plus one if today is collected.
			int count7DaysInRows = curServerTime.Day - 2 - j + 1;
			if (flags[curServerTime.Day - 1] != '0')
				count7DaysInRows += 1;

			// Collection needs at least 7 streak days, and today itself must be collected.
			if (count7DaysInRows >= 7 && flags[curServerTime.Day - 1] != '0')
			{
				SetInARowPanel(2, instance.days7GiftPanelTF);
			}
			else
			{
				SetInARowPanel(3, instance.days7GiftPanelTF, "" + count7DaysInRows + "/" + 7);
			}
		}


		if (got16Days || flags[curServerTime.Day - 1] >= '3')
		{
			got16Days = true; 
			SetInARowPanel(1, instance.days16GiftPanelTF);
		}
		else
		{
			int count16DaysInRows = curServerTime.Day - 2 - j + 1;
			if (flags[curServerTime.Day - 1] != '0')
				count16DaysInRows += 1;
			// This panel unlocks at 15 streak days, shows progress out of 15, and also needs the
			// 7-day reward claimed.
			if (count16DaysInRows >= 15 && got7Days && flags[curServerTime.Day - 1] != '0')
			{
				SetInARowPanel(2, instance.days16GiftPanelTF);
			}
			else
			{
				SetInARowPanel(3, instance.days16GiftPanelTF, "" + count16DaysInRows + "/" + 15);
			}
		}
		
		if (got30Days || flags[curServerTime.Day - 1] >= '4')
		{
			SetInARowPanel(1, instance.days30GiftPanelTF);
			got30Days = true;
		}
		else
		{
			int count30DaysInRows = curServerTime.Day - 2 - j + 1;
			if (flags[curServerTime.Day - 1] != '0')
				count30DaysInRows += 1;
			// Needs 30 streak days and both lower tiers already claimed.
			if (count30DaysInRows >= 30 && got7Days && got16Days && flags[curServerTime.Day - 1] != '0')
			{
				SetInARowPanel(2, instance.days30GiftPanelTF);
			}
			else
			{
				SetInARowPanel(3, instance.days30GiftPanelTF, "" + count30DaysInRows + "/" + 30);
			}
		}
	}
	

	public static void InitializeIAPRewardPanel()
	{
		// Exits when the window has not woken or the database is not ready.
		if (instance == null || !LoginGiftDatabase.isReady)
			return;

		int[] iapRequire = LoginGiftDatabase.IAP_REQUIRE;

		// Selects the first uncollected tier. If every tier is collected, the previous selection
		// stays.
		for (int i = 0; i < iapRequire.Length; ++i)
		{
			if (LoginGiftDatabase.iapCollectedFlag[i] == '0')
			{
				currentIAPItemIndex = i;
				break;
			}
		}
		
		for (int i = 0; i < iapRequire.Length; i++)
		{
			Transform barTF = _iapRewardsBarTFs[i];
			Transform barNumTF = barTF.Find("Bar");
			UISprite barNum = null;
			if (barNumTF != null)
				barNum = barNumTF.GetComponent<UISprite>();

			if (i != 0)
			{
				barTF.Find("Description").GetComponent<UILabel>().text = "" + iapRequire[i];
			}
			
			GameObject tickGO = barTF.Find("Tick").gameObject;
				
			UISprite sprite = barTF.GetComponent<UISprite>();
			// A reached tier shows a full bar (width 90) and is gold while uncollected, or pale
			// with a tick once collected.
			if (LoginGiftDatabase.iapTotal >= iapRequire[i])
			{
				if (i != 0)
					barNum.width = 90;
				if (LoginGiftDatabase.iapCollectedFlag[i] == '0')
				{
					tickGO.SetActive(false);
					sprite.color = new Color(1f, 0.815f, 0.33f, 1f);
				}
				else
				{
					tickGO.SetActive(true);
					sprite.color = new Color(1f, 0.91f, 0.686f, 1f);
				}
			}
			else
			{
				tickGO.SetActive(false);
				sprite.color = new Color(0.773f, 0.773f, 0.773f, 1f);
				if (i != 0)
				{
					if (LoginGiftDatabase.iapTotal >= iapRequire[i-1])
					{
						// Partial fill between the previous tier and this one, capped at 75.
						// Example: previous tier 10, this tier 30, total 20 gives 100*10/20 = 50.
						// A total below the previous tier gives 0.
						barNum.width = Mathf.Min(Mathf.RoundToInt(100f * (LoginGiftDatabase.iapTotal - iapRequire[i-1]) / (iapRequire[i] - iapRequire[i-1])), 75);
					}
					else
						barNum.width = 0;
				}
			}
		}
		
		// Enlarges the selected bar and refreshes the item window.
		instance.ShowIAPReward(currentIAPItemIndex);
	}
	

	public IEnumerator CollectRewardCoroutine(RewardItem ri, EventDelegate.Callback callBack)
	{
		if (debugMode)
			Debug.Log("UILoginGift:CollectRewardCoroutine(" + ri + ")");
		// A loading dialogue covers the server round trip.
		UILoadingDialogue.Show("UILoginGift:CollectRewardCoroutine", -1f, UIConfirm.ShowFailedNeedInternet);
		bool isSucceed = false;
		
		// Waits for the server post; its callback writes the result into isSucceed.
		yield return StartCoroutine(ServerManager.instance.PostLoginGiftReward(ri.id, (value) =>
		{
			isSucceed = value;
		}));
		
		UILoadingDialogue.Hide();
		
		// On failure the callback is not run, so local flags and panels stay unchanged. Offline
		// gets the internet dialog, and any other failure is shown as already collected.
		if (!isSucceed)
		{
			if (NetworkManager.isOffline)
			{
				UIConfirm.ShowFailedNeedInternet();
			}
			else
			{
				ShowCollectFailed();
			}
			yield break;
		}
		
		// Waits until no loading dialogue remains before playing the reward animation.
		while (UILoadingDialogue.isLoading)
		{
			yield return null;
		}

		UIRewardAnimation.Play(ri, BonusClassify.LoginGift);
		// Runs the callback through an EventDelegate list; the callback updates local state after
		// server success.
		EventDelegate.Execute(new List<EventDelegate>() { new EventDelegate(callBack) });
	}
	
	
		
	public void CollectDailyReward()
	{
		StartCoroutine(CollectRewardCoroutine(LoginGiftDatabase.dailyLoginItem, OnCollectDailyReward));
		
		// Analytics are sent as soon as the coroutine starts, before the server result is known.
		GameAnalytics.BonusLoginGiftDaily(LoginGiftDatabase.dailyLoginItem);
	}

	public void OnCollectDailyReward()
	{
		LoginGiftDatabase.lastDailyCollectedTime = ServerManager.serverTime;
		// Re-reads isDailyCollectable to swap the collect button for the collected mark.
		UpdateDailyRewards();
	}
	
	public void CollectDays7Reward()
	{
		StartCoroutine(CollectRewardCoroutine(LoginGiftDatabase.days7Item , OnCollectDays7Reward));
		GameAnalytics.BonusLoginGiftMonthly(LoginGiftDatabase.days7Item);
	}

	public void OnCollectDays7Reward()
	{
		// Passes '2', the flag value UpdateInARowRewards treats as the 7-day reward claimed. The
		// 15 and 30 day callbacks pass '3' and '4'.
		LoginGiftDatabase.SetCollectedToday('2');
		UpdateInARowRewards();
	}

	public void CollectDays15Reward()
	{
		StartCoroutine(CollectRewardCoroutine(LoginGiftDatabase.days15Item, OnCollectDays15Reward));
		GameAnalytics.BonusLoginGiftMonthly(LoginGiftDatabase.days15Item);
	}
	
	public void OnCollectDays15Reward()
	{
		LoginGiftDatabase.SetCollectedToday('3');
		UpdateInARowRewards();
	}

	public void CollectDays30Reward()
	{
		StartCoroutine(CollectRewardCoroutine(LoginGiftDatabase.days30Item, OnCollectDays30Reward));
		GameAnalytics.BonusLoginGiftMonthly(LoginGiftDatabase.days30Item);
	}
	
	public void OnCollectDays30Reward()
	{
		LoginGiftDatabase.SetCollectedToday('4');
		UpdateInARowRewards();
	}

	public void CollectIAPReward()
	{
		StartCoroutine(CollectRewardCoroutine(LoginGiftDatabase.iapItem[currentIAPItemIndex], OnCollectIAPReward));
		GameAnalytics.BonusLoginGiftIAP(LoginGiftDatabase.iapItem[currentIAPItemIndex]);
	}

	public void OnCollectIAPReward()
	{
		// Strings are immutable, so the flags are copied to a char array, the selected tier is set
		// to '1', and the result is written back.
		char[] charFlags = LoginGiftDatabase.iapCollectedFlag.ToCharArray();
		charFlags[currentIAPItemIndex] = '1';
		string collectedFlagsString = new string(charFlags);
		LoginGiftDatabase.iapCollectedFlag = collectedFlagsString;
		// Rebuilding picks the next uncollected tier as the new selection.
		InitializeIAPRewardPanel();
	}

	/// <summary>
	/// Parameterless wrappers for tiers 0 to 5; each index must be below the IAP_REQUIRE length.
	/// </summary>
	public void ShowIAPReward1(){
		ShowIAPReward (0);
	}
	
	public void ShowIAPReward2(){
		ShowIAPReward (1);
	}
	
	public void ShowIAPReward3(){
		ShowIAPReward (2);
	}
	
	public void ShowIAPReward4(){
		ShowIAPReward (3);
	}
	
	public void ShowIAPReward5(){
		ShowIAPReward (4);
	}
	
	public void ShowIAPReward6(){
		ShowIAPReward (5);
	}

	void ShowIAPReward(int index = 0)
	{
		currentIAPItemIndex = index;

		// Resets every bar to normal size before enlarging the selected one by 1.2.
		foreach (Transform tf in _iapRewardsBarTFs)
		{
			tf.localScale = Vector3.one;
		}

		_iapRewardsBarTFs[index].localScale = 1.2f * Vector3.one;

		UpdateIAPRewardPanel();
	}

	void UpdateIAPRewardPanel()
	{
		Transform windowTF = iapRewardsPanelTF.Find("ItemWindow");
		UILabel titleLabel = windowTF.Find("Title").GetComponent<UILabel>();
		UISprite itemSprite = windowTF.Find("Item").GetComponent<UISprite>();
		UILabel amountLabel = windowTF.Find("Amount").GetComponent<UILabel>();
		Transform descriptionTF = windowTF.Find("Description");
		GameObject btnCollectGO = windowTF.Find("BtnCollect").gameObject;
		GameObject btnGreyGO = windowTF.Find("BtnGrey").gameObject;
		GameObject tickGO = windowTF.Find("Tick").gameObject;

		// Tier 0 gets a fixed title; other tiers show their required amount.
		if (currentIAPItemIndex == 0)
			titleLabel.text = StringHelper.Localize("First Recharge Reward!");
		else
			titleLabel.text = StringHelper.Localize("${0} Recharge Reward!", "" + LoginGiftDatabase.IAP_REQUIRE[currentIAPItemIndex]);

		itemSprite.spriteName = LoginGiftDatabase.iapItem[currentIAPItemIndex].iconSpriteName;
		itemSprite.MakePixelPerfect();
		amountLabel.text = "x" + LoginGiftDatabase.iapItem[currentIAPItemIndex].prizeAmount;

		// Collected shows the tick, reached but uncollected shows the collect button, and anything
		// else shows the grey button.
		if (LoginGiftDatabase.iapCollectedFlag[currentIAPItemIndex] != '0')
		{
			btnCollectGO.SetActive(false);
			btnGreyGO.SetActive(false);
			tickGO.SetActive(true);
		}
		else if (LoginGiftDatabase.iapTotal >= LoginGiftDatabase.IAP_REQUIRE[currentIAPItemIndex])
		{
			btnCollectGO.SetActive(true);
			btnGreyGO.SetActive(false);
			tickGO.SetActive(false);
		}
		else
		{
			btnCollectGO.SetActive(false);
			btnGreyGO.SetActive(true);
			tickGO.SetActive(false);
		}
	}
	
	
	
	void ShowCollectFailed()
	{
		// Shown for every failure while online, whatever the server's reason.
		UIConfirm.Show(UIConfirm.Type.Normal, StringHelper.Localize("Opps"), StringHelper.Localize("The reward has already been collected."), 0);
	}

	public void CenterOnToday()
	{
		//Centering on today
		StartCoroutine(CenterOnTodayCoroutine());
	}
	
	public IEnumerator CenterOnTodayCoroutine()
	{
		yield return new WaitForSeconds(0.05f);
		// Does nothing if the monthly slots have not been built yet.
		if (_todaySlotTF != null)
			monthlyRewardsGridGO.GetComponent<UICenterOnChild>().CenterOn(_todaySlotTF);
	}
	
	
	void OnDisable()
	{
		// Also runs on the Toggle(false) in Awake and on every Hide.
		UIFrontpage.CheckNewLoginGift();
	}
}

/// <summary>
/// One day cell of the monthly calendar. UILoginGift sets rewardItem, calls UpdateSlot, then calls
/// one Toggle method.
/// </summary>
public class UILoginGiftSlot : MonoBehaviour
{
	public UILabel dayLabel;
	public UISprite iconSprite;
	public UITexture iconTexture;
	public UILabel amountLabel;
	public GameObject tickGO;
	public GameObject btnCollectGO;
	public GameObject btnMissedGO;
	public GameObject btnGreyGO;
	
	public RewardItem rewardItem;
	
	public void UpdateSlot(int d)
	{
		if (rewardItem == null)
		{
			Debug.LogError("Cannot find loyalty bonus item!");
		}
		// SetToday replaces this label on today's slot.
		dayLabel.text = StringHelper.Localize("Day {0}", (d + 1).ToString());
		amountLabel.text = "x" + rewardItem.prizeAmount;
		
		
		iconSprite.gameObject.SetActive(false);
		iconTexture.gameObject.SetActive(false);
		// Shows either the sprite or the texture icon, chosen by the reward item.
		if (rewardItem.isUseSprite)
		{
			iconSprite.gameObject.SetActive(true);
			iconSprite.spriteName = rewardItem.iconSpriteName;
			iconSprite.MakePixelPerfect();
		}
		else
		{
			iconTexture.gameObject.SetActive(true);
			iconTexture.mainTexture = rewardItem.iconTextrue;
			iconTexture.MakePixelPerfect();
		}
	}
	
	public void SetToday()
	{
		dayLabel.text = StringHelper.Localize("Today");
	}
	
	public void ToggleTick()
	{
		tickGO.SetActive(true);
		btnCollectGO.SetActive(false);
		btnMissedGO.SetActive(false);
		btnGreyGO.SetActive(false);
	}
	
	public void ToggleCollect()
	{
		tickGO.SetActive(false);
		btnCollectGO.SetActive(true);
		btnMissedGO.SetActive(false);
		btnGreyGO.SetActive(false);
	}
	
	public void ToggleMissed()
	{
		tickGO.SetActive(false);
		btnCollectGO.SetActive(false);
		btnMissedGO.SetActive(true);
		btnGreyGO.SetActive(false);
	}
	
	public void ToggleGrey()
	{
		// Only this state fades the cell and icon to half alpha; the other toggles do not restore
		// it.
		GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0.5f);
		iconSprite.color = new Color(1f, 1f, 1f, 0.5f);
		tickGO.SetActive(false);
		btnCollectGO.SetActive(false);
		btnMissedGO.SetActive(false);
		btnGreyGO.SetActive(true);
	}
	
	public void CollectMonthlyReward()
	{
		StartCoroutine(UILoginGift.instance.CollectRewardCoroutine(rewardItem, OnCollectMonthlyReward));
	}

	public void OnCollectMonthlyReward()
	{
		// '1' marks today as a plain monthly collection; the streak rewards use '2' to '4'.
		LoginGiftDatabase.SetCollectedToday('1');
		
		ToggleTick();
		UILoginGift.UpdateInARowRewards();
	}
}

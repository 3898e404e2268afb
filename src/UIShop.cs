/// <summary>
/// UI script for Shop.
/// </summary>

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton shop screen. Static Show methods record the chosen tab in curShop, switch the sub-shop
/// objects, and reveal the whole UI through Toggle. Hide reverses this and then runs one queued
/// exit callback.
/// </summary>
public class UIShop : MonoBehaviour 
{
	public enum ShopType
	{
		None,
		Coins,
		Gems,
		Stamina,
		Cards,
		Clothing,
		Keys,
		Tickets,
		Characters,		//for future develop
		Redeem
	}

	/// <summary>
	/// Assigned in Awake; every static member dereferences it, so none may be called before this
	/// object has awoken.
	/// </summary>
	public static  UIShop instance = null;
	/// <summary>
	/// The Show methods return early when this already equals their type, so a second call to the
	/// same shop does nothing. Hide resets it to None so that the shop can be opened again.
	/// </summary>
	public static  ShopType curShop = ShopType.None;
	
	public GameObject 	ticketShopSlot;
	public GameObject 	backgroundMaskGO;

	public Transform 	cardsTabTF;
	public Transform 	clothesTabTF;
	public Transform 	charactersTabTF;
	public Transform 	redeemTabTF;						//if we want to add tab, just add here and modify array tabTFsArray

	public GameObject 	panelGO;
	public GameObject 	tagsGO;
	public GameObject 	shopPanelGO;
	public GameObject 	cardMachineGO;
	public GameObject 	confirmPanelGO;
	public GameObject	btnConfirmNoGO;
    public GameObject 	coinsShopGO;
    public GameObject 	gemsShopGO;
    public GameObject 	staminaShopGO;
    public GameObject 	cardsShopGO;
    public GameObject 	keysShopGO;
    public GameObject 	ticketsShopGO;
    public GameObject 	clothingPanelGO;
	public GameObject	characterPanelGO;
	public GameObject	redeemShopGO;

	private Transform[] tabTFsArray;

	private UIShopSlot curShopSlot;
	private UIRedeemSlot curRedeemSlot;

    /// <summary>
    /// Exit callbacks are kept as a stack. Hide runs and removes only the last one added per call,
    /// and its presence also stops Hide from returning to the main menu.
    /// </summary>
    [HideInInspector] public List<EventDelegate> onExit = new List<EventDelegate>();

	#region Quick querries
	public static bool isShown
	{
		get
		{
			return instance.gameObject.activeSelf;
		}
	}

	public static bool isConfirmPanelShown
	{
		get
		{
			return instance.confirmPanelGO.activeSelf;
		}
	}
	#endregion

	void Awake()
	{
		instance = this;
		curShop = ShopType.None;

		// The shop's own UI camera is switched on here once. Its depth is changed later by
		// SetBehindGameplay and ResetCameraDepth.
		Camera uiCamera = transform.Find("Camera").camera;
		uiCamera.enabled = true;

		// The order of this array is the order in which PopUpTab and ResetAllTab visit the tabs. A
		// null entry is skipped by both.
		tabTFsArray = new Transform[] { 						//save into an array for future usage.
			cardsTabTF, 
			clothesTabTF, 
			charactersTabTF,
			redeemTabTF};


		if ( UIHelper.isNotDefaultScreen ) {
			UIGrid grid = ticketsShopGO.transform.Find( "UIGrid").GetComponent<UIGrid>();
			// Widens ticket cells in proportion to how far the screen ratio exceeds 1.6. For
			// example, a ratio of 1.78 gives 800 * 0.18 / 5 = 28.8, which rounds to 29 extra units
			// per cell.
			grid.cellWidth += Mathf.RoundToInt( 800f * (UIHelper.screenRatio - 1.6f) / 5 );
		}

		// The shop starts hidden, so isShown reads false until a Show call reaches Toggle(true).
		gameObject.SetActive( false );
    }

    #region Reveal/Hide method
	/// <summary>
	/// Callers set curShop and call ToggleShops first, because both the panel switch and
	/// ToggleButton here read curShop.
	/// </summary>
	private static void Toggle( bool isShown = true )
	{
		instance.gameObject.SetActive( isShown );

		if ( isShown == true ) {
			GameState.SwitchState_Enter( CurrentGameState.Shop );
			instance.backgroundMaskGO.SetActive( true );

			// Replaces any earlier click handlers on the mask, so clicking outside the shop always
			// calls Hide.
			instance.backgroundMaskGO.GetComponent<UIEventTrigger>().onClick = new List<EventDelegate>() {
				new EventDelegate(Hide)
			};


			ToggleButton();

			// Coins, Gems, Stamina, Cards, Keys, Tickets and None all fall to the default general
			// shop panel. Only Clothing, Characters and Redeem get their own panels.
			switch ( curShop )
			{
				case ShopType.Clothing:
					ToggleAllPanels(false);
					instance.clothingPanelGO.SetActive(true);
					CharacterManager.ResetCharacter();
					UIClothingShop.UpdateDefenseLabel();
					// The clothing shop is reopened on its first page and its clothing changer is
					// reset, each time the shop is shown.
					UIClothingShop.instance.ShowShopPage(0);		//restore clothes page
					UIClothingShop.instance.ResetClothingChanger();
					break;
				
				case ShopType.Characters:
					ToggleAllPanels(false);
					instance.characterPanelGO.SetActive(true);
					if (UICharacterShop.instance != null){
						UICharacterShop.instance.HideCharacterDetailBoard();
					}
					break;
				
				case ShopType.Redeem:
					ToggleAllPanels(false);
					instance.redeemShopGO.SetActive(true);
					if ( UICharacterShop.instance != null ){
						CharacterManager.ResetCharacter();
					}
					break;
				
				default:
					ToggleAllPanels(false);
					instance.shopPanelGO.SetActive(true);
					CharacterManager.ResetCharacter();
					break;
			}
        }
        else
        {
            // Leaves the Shop game state entered by the show branch, so show and hide calls need
            // to pair up.
            GameState.SwitchState_Backward();
            if (!instance.backgroundMaskGO.activeSelf)
                UIMenu.ToggleBackgroundMask(false);
        }
	}
	
	
	/// <summary>
	/// Shows or hides all currents shown state.
	/// </summary>
	/// <param name="isShown">If set to <c>true</c> is shown.</param>
	public static void ToggleAllPanels( bool isShown = true )
	{
		// Used with false before activating exactly one panel, so only one of the four panels
		// stays visible.
		instance.shopPanelGO.SetActive( isShown );
		instance.clothingPanelGO.SetActive( isShown );
		instance.characterPanelGO.SetActive( isShown );
		instance.redeemShopGO.SetActive(isShown);
	}

    public static void ToggleUIPanel(bool isShown = true)
    {
        instance.panelGO.SetActive(isShown);
    }
	
	/// <summary>
	/// Determine whether to show ShopButton in the shop or not.
	/// </summary>
	private static void ToggleButton() {
		// The tag buttons are hidden for the currency and stamina shops and shown for every other
		// type.
		switch (curShop) {
		case ShopType.Coins:
		case ShopType.Gems: 
		case ShopType.Stamina:
			instance.tagsGO.SetActive(false); break;
		default:
			instance.tagsGO.SetActive(true); break;

		}
	}
	
	/// <summary>
	/// Hides all shops panel.
	/// </summary>
	private static void ToggleShops() {
		// Every sub-shop is switched off first, then at most one is switched back on. Clothing,
		// Characters, Redeem and None leave all six off.
		instance.coinsShopGO.SetActive(false);
		instance.gemsShopGO.SetActive(false);
		instance.staminaShopGO.SetActive(false);
		instance.cardsShopGO.SetActive(false);
		instance.keysShopGO.SetActive(false);
		instance.ticketsShopGO.SetActive(false);

		switch (curShop) {
		case ShopType.Coins:	instance.coinsShopGO.SetActive(true); break;
		case ShopType.Gems:		instance.gemsShopGO.SetActive(true); break;
		case ShopType.Stamina:	instance.staminaShopGO.SetActive(true); break;
		case ShopType.Cards:	instance.cardsShopGO.SetActive(true); break;
		case ShopType.Keys:		instance.keysShopGO.SetActive(true); break;
		case ShopType.Tickets:	instance.ticketsShopGO.SetActive(true); break;
		}
	}

	public static void ToggleRedeemShopTabColor( bool isEnabled = true ) {
		UIHelper.ToggleButtonColor( instance.redeemTabTF.gameObject, isEnabled );
	}

	/// <summary>
	/// Determines whether can hide current shop or not.
	/// </summary>
	/// <returns><c>true</c> if this instance can hide curr shop; otherwise, <c>false</c>.</returns>
	/// <param name="isExit">Determine it is an end operation(exit) or a change operation.</param>
	private static bool CheckCanHideCurrShop( bool isExit = false )
	{
		// Only the clothing shop can refuse to close. isExit tells it whether the whole shop is
		// closing or only changing tab.
		switch ( curShop )
		{
			case ShopType.Clothing:			return UIClothingShop.CheckCanHide( isExit );
		}
		return true;
	}
	#endregion

	#region Show shops method
	public void DoShowCoinsShop()
	{
		ShowCoinsShop();
	}
	
	public static void ShowCoinsShop( EventDelegate.Callback onExitCallback )
	{
		ShowCoinsShop();
		OnExit( onExitCallback );
	}

	public static void ShowCoinsShop()
	{
		if ( curShop == ShopType.Coins ) {
			return;
		}

		curShop = ShopType.Coins;
		ToggleShops();
		
		Toggle(true);
	}
	
	public void DoShowGemsShop()
	{
		ShowGemsShop();
	}
	
	public static void ShowGemsShop( EventDelegate.Callback onExitCallback )
	{
		ShowGemsShop();
		OnExit( onExitCallback );
	}

	public static void ShowGemsShop()
	{
		if ( curShop == ShopType.Gems ) {
			return;
		}

		curShop = ShopType.Gems;
		ToggleShops();
		
		Toggle(true);
	}
	
	public void DoShowCardsShop()
	{
		// When the clothing shop refuses to close, this method is queued as an exit callback
		// instead. A later successful Hide then pops it and opens the cards shop.
		if ( CheckCanHideCurrShop() == false ) {
			OnExit( new EventDelegate.Callback(DoShowCardsShop) );
			return;
		}
		
		ShowCardsShop();
	}
	
	public static void ShowCardsShop()
	{
		if ( curShop == ShopType.Cards ) {
			return;
		}
		
		curShop = ShopType.Cards;
		ToggleShops();
		
		PopUpTab( instance.cardsTabTF );
		Toggle(true);
	}

	public void DoShowStaminaShop() {
		ShowStaminaShop();
	}

	public static void ShowStaminaShop() {
		if ( curShop == ShopType.Stamina ) {
			return;
		}

		curShop = ShopType.Stamina;
		ToggleShops();
		Toggle(true);
	}

	public void DoShowClothingShop()
	{
		if ( CheckCanHideCurrShop() == false ) {
			OnExit( new EventDelegate.Callback(DoShowClothingShop) );
			return;
		}
		
		ShowClothingShop();
	}
	
	public static void ShowClothingShop( EventDelegate.Callback onExitCallback )
	{
		ShowClothingShop();
		OnExit( onExitCallback );
	}

	public static void ShowClothingShop()
	{
		if ( curShop == ShopType.Clothing ) {
			return;
		}
		
		curShop = ShopType.Clothing;
		Toggle(true);
		
		PopUpTab( instance.clothesTabTF );
	}

	public void DoShowCharacterShop()
	{
		if ( CheckCanHideCurrShop() == false ) {
			OnExit( new EventDelegate.Callback(DoShowCharacterShop) );
			return;
		}

		ShowCharacterShop();
	}
	
	public static void ShowCharacterShop()
	{
		if ( curShop == ShopType.Characters ) {
			return;
		}
		
		curShop = ShopType.Characters;
		PopUpTab( instance.charactersTabTF );
		ToggleShops();
		Toggle(true);
	}

	public void DoShowRedeemShop() {
		if ( CheckCanHideCurrShop() == false ) {
			OnExit( new EventDelegate.Callback(DoShowRedeemShop) );
			return;
		}
		
		ShowRedeemShop();
	}

	/// <summary>
	/// Checks the ready to show redeem shop.
	/// </summary>
	public static void CheckReadyToShowRedeemShop() {
		// Used as the second callback of the need-internet dialogue. It copies quest readiness
		// into the flag that dialogue's check relies on.
		GameManager.isInternetCheckSuccessReady = QuestManager.isAllQuestsReady;
	}

	public static void ShowRedeemShop()
	{
		// The redeem shop opens only when online with all quests ready. When online but not ready,
		// the quest database is started again before the dialogue offers a retry of this same
		// method.
		if ( NetworkManager.isOffline || !QuestManager.isAllQuestsReady )
		{
			if ( !NetworkManager.isOffline ) {
				QuestDatabase.instance.Start();
			}

			UIConfirm.ShowNeedInternet( 
				new EventDelegate.Callback( ShowRedeemShop ),
				new EventDelegate.Callback( CheckReadyToShowRedeemShop ) );
		}

		else if ( curShop == ShopType.Redeem ) {
			return;
		}

		else {
			curShop = ShopType.Redeem;
			
			PopUpTab(instance.redeemTabTF);
			ToggleShops();
			Toggle(true);
			
			UIRedeemShop.UpdateRedeemPanel();
			ToggleRedeemShopTabColor(true);
		}
	}

	public void DoShowKeysShop() {
		ShowKeysShop();
	}

	public static void ShowKeysShop() {
		if ( curShop == ShopType.Keys ) {
			return;
		}
		curShop = ShopType.Keys;
		ToggleShops();
		Toggle(true);
	}

	public void DoShowTicketsShop() {
		ShowTicketsShop();
	}
	
	public static void ShowTicketsShop() {

		if (curShop == ShopType.Tickets) {
			return;
		}

		curShop = ShopType.Tickets;
		ToggleShops();
		Toggle(true);

		InitializeTicketShop();
	}

	private static void InitializeTicketShop() {
		// The grid is built once. Any existing child means it was already filled, and CleanUp
		// empties it so that the next visit rebuilds it.
		GameObject grid = instance.ticketsShopGO.transform.Find( "UIGrid").gameObject;
		if ( grid.transform.childCount > 0 ) {
			return;
		}

		UIGrid uiGrid = grid.GetComponent<UIGrid>();

		int i = 0;
		// Entries are laid out in the dictionary's enumeration order. The running index i also
		// selects the price from the coin and gem arrays, so those arrays must line up with that
		// order.
		foreach ( KeyValuePair<string, int> item in TicketDatabase.numTickets ) {
			string name = item.Key;
			GameObject go = NGUITools.AddChild( grid, instance.ticketShopSlot );
			// Prefixes a two-digit index so children sort in build order. For example, the fourth
			// entry becomes "03" followed by its name.
			go.name = i.ToString("D2") + name;
			
			Transform tf = go.transform;
			tf.Find( "Name").GetComponent<UILabel>().text = StringHelper.UCFirst( name );
			// Labels each world with a distance that grows by 1000 per slot, so the first slot
			// reads 1000m and the third reads 3000m.
			tf.Find( "Name/Distance").GetComponent<UILabel>().text = (i + 1) * 1000 + "m";
			tf.Find( "IconHolder").GetComponent<UISprite>().spriteName = "world_" + name ;
			
			// A positive coin price makes the slot a coin purchase. Otherwise it is priced in gems
			// from the parallel array at the same index.
			if ( TicketDatabase.TICKETS_COINS[i] > 0 ) {
				UIShopSlot slot = tf.GetComponent<UIShopSlot>();
				slot.productName = name;
				slot.coinsCost = TicketDatabase.TICKETS_COINS[i];
				tf.Find( "CostCoins").gameObject.SetActive( true );
				tf.Find( "CostCoins/Value").GetComponent<UILabel>().text = string.Empty + TicketDatabase.TICKETS_COINS[i];
			
			}
			
			else {
				UIShopSlot slot = tf.GetComponent<UIShopSlot>();
				slot.productName = name;
				slot.gemsCost = TicketDatabase.TICKETS_GEMS[i];
				tf.Find( "CostGems").gameObject.SetActive( true );
				tf.Find( "CostGems/Value").GetComponent<UILabel>().text = string.Empty + TicketDatabase.TICKETS_GEMS[i];
			}
			
			// A newly unlocked world gets the New badge. A world that is still locked gets a lock
			// icon and a disabled slot, and any other world gets neither.
			if ( LandsGenerator.IsNewUnlockedWorld( name ) == true ) {
				tf.Find( "New" ).gameObject.SetActive( true );
			}
			else if ( LandsGenerator.IsUnlockedWorld( name ) == false ) {
				tf.Find( "IconHolder/Lock").gameObject.SetActive( true );
				
				tf.GetComponent<UIShopSlot>().isEnabled = false;
			}
			
			i++;
		}
		
		// Lays out the freshly added slots and scrolls back to the start, once all children exist.
		uiGrid.Reposition();
		instance.ticketsShopGO.GetComponent<UIScrollView>().ResetPosition();
	}
	
	public static void ShowShop( ShopItemType type )
	{
		// Key, GoldenKey and Magnifier items all open the keys shop. Pet opens the pets screen on
		// the front page instead, and any type not listed does nothing.
		switch ( type )
		{
			case ShopItemType.Coin: 		ShowCoinsShop(); 			break;
			case ShopItemType.Gem:			ShowGemsShop(); 			break;
			case ShopItemType.Clothing:		ShowClothingShop(); 		break;
			case ShopItemType.Card:			ShowCardsShop(); 			break;
			case ShopItemType.Ticket:		ShowTicketsShop();			break;
			case ShopItemType.Key:			
			case ShopItemType.GoldenKey:
			case ShopItemType.Magnifier:	ShowKeysShop(); 			break;
			case ShopItemType.Energy:		ShowStaminaShop(); 			break;
			case ShopItemType.Pet:			UIFrontpage.ShowPets(); 	break;							
		}
	}
	#endregion
	
	
	public void DoHide()
	{
		Hide();
	}

	public static void Hide()
	{
		// When the clothing shop refuses to close, the whole hide is abandoned and nothing below
		// runs.
		if ( CheckCanHideCurrShop( true ) == false ) {
			return;
		}

		ResetAllTab();
		CharacterManager.ResetCharacter();

		// The main menu is shown only when nothing is waiting to take over: no exit callback is
		// queued and the stats share screen is inactive.
		if ( instance.onExit.Count == 0 && UIStatsShare.isActive == false ) {
			UIMenu.ShowMainMenu();
		}

		curShop = ShopType.None;

		ToggleShops();
		Toggle( false );
		// Pops a single callback per Hide. If A then B were queued, the first Hide runs B and the
		// next Hide runs A. curShop is already None here, so a Do method run as a callback passes
		// CheckCanHideCurrShop.
		if ( instance.onExit.Count > 0 )
        {
			List<EventDelegate> tempList = new List<EventDelegate>();
			int index = instance.onExit.Count;
			tempList.Add(instance.onExit[index - 1]);
            EventDelegate.Execute(tempList);

			instance.onExit.RemoveAt(index - 1);
        }

		if ( UIFriendRank.instance != null && UIFriendRank.instance.gameObject.activeSelf == true ) {
			UIFriendRank.instance.ReloadRank();
		}

        ToggleUIPanel(true);
	}

	public static void ToggleCardMachine( bool isShown = true )
	{
		instance.cardMachineGO.SetActive( isShown );
		if ( isShown == true ) {
			// Hides the status bar while the card machine shows. Hiding the machine here does not
			// bring the bar back.
			UIStatusBar.Toggle( false );
		}
	}

	public void ShowConfirm<T>( T shopItem, string subtitle )
	{
		confirmPanelGO.SetActive( true );

		curShopSlot = null;
		curRedeemSlot = null;
		// Matches the exact runtime type. For any other type, both slots stay null and the method
		// returns early, leaving the panel open with an empty icon holder and the old subtitle.
		if ( shopItem.GetType() == typeof( UIShopSlot ) ) {
			curShopSlot = (UIShopSlot) Convert.ChangeType(shopItem, typeof(UIShopSlot));
		}
		else if ( shopItem.GetType() == typeof( UIRedeemSlot ) ) {
			curRedeemSlot = (UIRedeemSlot) Convert.ChangeType(shopItem, typeof(UIRedeemSlot));
		}

		Transform holder = confirmPanelGO.transform.Find( "IconHolder");
		holder.DestroyChildren();
		
		Transform tfTmp;
		if ( curShopSlot != null ) {
			// Icons copied from shop slots are drawn at 1.4 times their size, while redeem icons
			// keep their original size.
			holder.localScale = Vector3.one * 1.4f;
			tfTmp = curShopSlot.transform.Find( "IconHolder");
		}
		else if ( curRedeemSlot != null ) {
			holder.localScale = Vector3.one * 1f;
			tfTmp = curRedeemSlot.transform.Find( "IconHolder");
		}
		else {
			return;
		}
		
		//add icon into confirm dialogue
		GameObject icon = NGUITools.AddChild( holder.gameObject, tfTmp.gameObject );
		// The copied icon's widgets are raised by 50 depth so they draw above the confirm panel's
		// own widgets.
		foreach ( UIWidget widget in icon.GetComponentsInChildren<UIWidget>() ) {
			widget.depth += 50;
		}

		confirmPanelGO.transform.Find( "Subtitle").GetComponent<UILabel>().text = subtitle;
	}

	public void DoHideConfirm() {
		confirmPanelGO.SetActive( false );
		if ( curShop == ShopType.Clothing ) {
			UIClothingShop.instance.ResetClothingChanger();
		}
	}
	
	public static void HideConfirm()
	{
		instance.DoHideConfirm();
	}
	
	public void ProcessConfirm()
	{
		StartCoroutine( ProcessConfirmCoroutine() );
	}
	
	private IEnumerator ProcessConfirmCoroutine()
	{
		// In server mode, a loading dialogue stays up until the internet check finishes. It is
		// hidden again at the end of this coroutine.
		if ( ServerSettings.SERVER_MODE ) {
			UILoadingDialogue.Show( "UIShop:ProcessConfirmCoroutine" );
			yield return StartCoroutine( NetworkManager.instance.EnsureInternet( true ) );
		}

		// Closes the dialogue before the purchase runs. curShopSlot and curRedeemSlot are not
		// cleared by this, so the purchase below still sees them.
		HideConfirm();

		// A shop purchase and then a redemption each run to completion in turn. After an unlock
		// hint, both slots are null and nothing is bought.
		if ( curShopSlot != null ) {
			yield return StartCoroutine( curShopSlot.ProcessLocalPurchase() );
		}

		if ( curRedeemSlot != null ) {
			yield return StartCoroutine( curRedeemSlot.ProcessRedeem() );
		}

		if ( ServerSettings.SERVER_MODE ) {
			UILoadingDialogue.Hide();
		}
	}

	public void ShowClothesUnlockHint( GameObject iconGO, string subtitle )
	{
		confirmPanelGO.SetActive( true );

		// Clearing both slots means that confirming this hint only closes the dialogue.
		curShopSlot = null;
		curRedeemSlot = null;

		ClothingChanger.instance.ParentToBoyHolderInRoot();

		Transform holder = confirmPanelGO.transform.Find( "IconHolder");
		holder.DestroyChildren();
		
		GameObject icon = NGUITools.AddChild( holder.gameObject, iconGO );
		foreach ( UIWidget widget in icon.GetComponentsInChildren<UIWidget>() ) {
			widget.depth += 50;
		}
		
		confirmPanelGO.transform.Find( "Subtitle").GetComponent<UILabel>().text = subtitle;

	}

	public void ShowUnlockHint( string subtitle ) {
		confirmPanelGO.SetActive( true );

		Transform holder = confirmPanelGO.transform.Find( "IconHolder");
		holder.DestroyChildren();
		
		confirmPanelGO.transform.Find( "Subtitle").GetComponent<UILabel>().text = subtitle;
		
		curShopSlot = null;
		curRedeemSlot = null;
	}

	/// <summary>
	/// Shows the current shop when hit back button outside.
	/// </summary>
	public void ShowCurrentShop() {
		// Only the Coins, Gems, Stamina and Cards values lead to a Show call here; every other
		// value does nothing.
		switch ( curShop ) {
		case ShopType.Coins:	ShowCoinsShop();		break;
		case ShopType.Gems:		ShowGemsShop();			break;
		case ShopType.Stamina:	ShowStaminaShop();		break;
		case ShopType.Cards:	ShowCardsShop();		break;
		}
	}

	public static void SetBehindGameplay()
	{
		// Unity draws cameras with a higher depth later. This lowers the shop camera from 5 to
		// 3.5, so cameras with a depth between the two draw over it.
		instance.transform.Find("Camera").camera.depth = 3.5f;
	}

	public static void ResetCameraDepth()
	{
		instance.transform.Find("Camera").camera.depth = 5;
	}
	
	#region Common mehthod
	private static void PopUpTab( Transform tab )
	{
		// Does nothing when the array was never built in Awake or is empty.
		if ( instance.tabTFsArray == null || instance.tabTFsArray.Length == 0 ) {
			return;
		}

		//pop up this tab
		if ( tab != null ) {
			Vector3 pos = tab.localPosition;
			// A raised tab sits at height 80. Below, only tabs at exactly 80 are lowered to 60, so
			// tabs at any other height keep their position.
			tab.localPosition = new Vector3( pos.x, 0 + 80f, pos.z);
		}

		//reset other's position
		for ( int i = 0; i < instance.tabTFsArray.Length; i++ ) {
			if ( instance.tabTFsArray[i] == null ) {
				continue;
			}

			Vector3 pos = instance.tabTFsArray[i].localPosition;
			if ( instance.tabTFsArray[i] != tab && pos.y == 0 + 80f ) {
				instance.tabTFsArray[i].localPosition = new Vector3( pos.x, 0 + 60f, pos.z);
			}
		}

	}

	/// <summary>
	/// Resets all tab is pop up to its initial position.
	/// </summary>
	private static void ResetAllTab()
	{
		for ( int i = 0, cnt = instance.tabTFsArray.Length; i < cnt; i++ ) {
			if ( instance.tabTFsArray[i] == null ) {
				continue;
			}
			Vector3 pos = instance.tabTFsArray[i].transform.localPosition;
			// Lowers any non-cards tab sitting at height 70 to 60. PopUpTab then raises the cards
			// tab to 80 and lowers whichever other tab is at 80.
			if ( instance.tabTFsArray[i] != instance.cardsTabTF && pos.y == 0 + 70f ) {
				instance.tabTFsArray[i].localPosition = new Vector3( pos.x, 0 + 60f, pos.z);
			}
		}

		PopUpTab( instance.cardsTabTF );
	}

	public void OnExit( EventDelegate e )
	{
		onExit.Add( e );
	}

	public static void OnExit( EventDelegate.Callback c ) 
	{
		instance.onExit.Add( new EventDelegate( c ) );
	}

	public static void ResetOnExit()
	{
		instance.onExit.Clear();
	}

	public static void CleanUp()
	{
		// Emptying the ticket grid makes InitializeTicketShop rebuild it the next time the tickets
		// shop is shown.
		instance.ticketsShopGO.transform.Find( "UIGrid").DestroyChildren();
		// clean up under clothing
		if (UIClothingShop.instance != null)
			UIClothingShop.instance.CleanUp(); 
	}
	#endregion

}

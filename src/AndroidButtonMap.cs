/*
 * Turns the Escape key, which Unity reports for the Android back button, into a "cancel" that
 * closes whatever is on top: a confirm dialog, an input box, the panel for the current game state,
 * or the game itself on the main menu. Update records the key release in currentInput, and
 * FixedUpdate acts on it, so the press is carried from frame to physics step through that field.
 * The static _isEnabled flag gates all handling; Toggle sets it and Awake sets it back to true.
 */
using UnityEngine;

public class AndroidButtonMap : MonoBehaviour
{
	enum InputKeyCode
	{
		NONE		= 0,
		ESC		    = 1,
		SPACE	    = 2,
		ENTER		= 3
	}

	/// <summary>
	/// Pending key, set by Update and cleared by DoCancel or while handling is disabled.
	/// </summary>
	private InputKeyCode currentInput;

	private static bool _isEnabled = true;

	void Awake()
	{
		_isEnabled = true;
	}

	void FixedUpdate()
	{        
		// While disabled, a pending press is dropped rather than kept for later.
		if (!_isEnabled)
		{
			currentInput = InputKeyCode.NONE;
			return;
		}

		// During a tutorial the press is neither handled nor cleared, so it fires once the
		// tutorial ends.
		if (TutorialManager.hasTutorialActive)
		{
			return;
		}

		// Handle fixed updated input
		switch (currentInput)
		{
			case InputKeyCode.ESC:
			DoCancel();
			break;
		}
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			currentInput = InputKeyCode.ESC;
		}
	}

	private void DoCancel()
	{
		if (UIConfirm.instance.isShown)
		{
			// A locked dialog swallows the press; currentInput is still cleared below.
			if (!UIConfirm.locked)
			{
				if (UIConfirm.isNoButtonShown)
				{
					UIConfirm.instance.ConfirmNo();
				}
				else
				{
					UIConfirm.instance.ConfirmYes();
				}
			}
		}
		else
		{
			switch (GameState.state)
			{
				case CurrentGameState.Shop:
				if (UIShop.isConfirmPanelShown)
				{
					UIShop.HideConfirm();
				}
				else
				{
					UIShop.Hide();
				}
				break;
				case CurrentGameState.Deck:
				UILibrary.Hide();
				break;
				case CurrentGameState.Stats:
				if (UIInputBox.isShown)
				{
					UIInputBox.Hide();
				}
				else
				{
					UIStats.Hide();
				}
				break;
				case CurrentGameState.Medals:
				UIMedals.Hide();
				break;
				case CurrentGameState.CardDetail:
				UICardDetail.Hide();
				break;
				case CurrentGameState.Lottery:
				UILottery.Hide();
				break;
				case CurrentGameState.Options:
				if (UIInputBox.isShown)
				{
					UIInputBox.Hide();
				}
				else
				{
					UIOptions.Hide();
				}
				break;
				case CurrentGameState.PrepareGame:
				UIPrepareGame.Hide();
				break;
				case CurrentGameState.FriendRequest:
				// No action for this state; the press is just consumed.
				break;
				case CurrentGameState.LoginGift:
				UILoginGift.Hide();
				break;
				case CurrentGameState.Ending:
				if (UIEnding.isAddFriendBoardShown)
				{
					UIEnding.instance.OnAddFriendOK();
				}
				else
				{
					UIStatsShare.Hide();
				}
				break;
				case CurrentGameState.Promotion:
				UIPromotion.instance.OnConfirmClick();
				break;
				case CurrentGameState.GiftPackShop:
				UIGiftPackShop.Hide();
				break;
				//Main menu
				case CurrentGameState.MainMenu:
				if (UIInputBox.isShown)
				{
					UIInputBox.Hide();
				}
				else
				{
					GameManager.QuitGame();
				}
				break;
			}
		}

		// Clearing here makes one press cause one cancel, however many fixed steps follow.
		currentInput = InputKeyCode.NONE;
	}

	public static void Toggle(bool isEnabled)
	{
		_isEnabled = isEnabled;
	}
}

using System;
using UnityEngine;

/// <summary>
/// One row of UIFriendItems: a friend's, random player's or robot's name, score, picture and card.
/// Select (the row's button) chooses it as UIFriendItems.currentFriendsRow; OnClick starts the run
/// with its card in the fourth slot, and is what UIPrepareGame calls once stamina is spent, so the
/// row's root carries no collider of its own.
/// </summary>
public class UIFriendsRow : MonoBehaviour {
	public PlayerStats playerStats;

	public UILabel nameLabel;
	public UILabel scoreLabel;
	public UILabel restingLabel;
	public UITexture profilePicTexture;
	public UICardStaticSlot cardSlot;
	public GameObject selectedGO;
	public GameObject restingGO;

	public void Set(PlayerStats ps) {
		playerStats = ps;

		nameLabel.text = ps.displayName;
		scoreLabel.text = string.Empty + ps.highscore;
		profilePicTexture.mainTexture = ps.profilePic;

		cardSlot.item = ps.card;
		cardSlot.UpdateSlot();

		selectedGO.SetActive(false);

		TimeSpan restLeft = UIFriendItems.GetRestTimeLeft(ps);
		restingGO.SetActive(restLeft > TimeSpan.Zero);
		if (restLeft > TimeSpan.Zero) {
			// e.g. "3:05" for three hours and five minutes.
			restingLabel.text = StringHelper.Localize("Resting {0}",
				string.Format("{0}:{1:D2}", (int)restLeft.TotalHours, restLeft.Minutes));
		}
	}

	/// <summary>
	/// Chooses this row; a second tap on the chosen row takes the choice back. A resting friend
	/// cannot be chosen.
	/// </summary>
	public void Select() {
		if (playerStats == null || UIFriendItems.IsResting(playerStats)) return;

		UIFriendsRow chosen = UIFriendItems.currentFriendsRow;
		if (chosen != null) {
			chosen.selectedGO.SetActive(false);
		}

		if (chosen == this) {
			UIFriendItems.currentFriendsRow = null;
			return;
		}

		UIFriendItems.currentFriendsRow = this;
		selectedGO.SetActive(true);
	}

	/// <summary>
	/// Starts the run with this row's card, as UIPrepareGame does without a friend.
	/// </summary>
	public void OnClick() {
		if (playerStats == null) return;

		UIFriendItems.UseFriend(playerStats);
		CardDeck.SetDeckCardsToSkills();
		SkillManager.Initialize();
		GameManager.StartGame();
		UIPrepareGame.Toggle(false);
	}
}

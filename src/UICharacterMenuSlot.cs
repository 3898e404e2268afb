using UnityEngine;

/// <summary>
/// The main menu's card of the active character and the player: names, level, exp and a badge
/// when power-up points are waiting. A click opens the stats page.
/// </summary>
public class UICharacterMenuSlot : MonoBehaviour {
	public UILabel playerNameLabel;
	public UILabel characterNameLabel;
	public UILabel levelLabel;
	public UISprite expFillSprite;
	public UITexture iconTexture;
	public GameObject pointsBadgeGO;

	public void SetPlayerName(string playerName) {
		playerNameLabel.text = playerName;
	}

	public void UpdateSlot(Character c) {
		characterNameLabel.text = StringHelper.Localize(c.name);
		levelLabel.text = StringHelper.Localize("Level {0}", string.Empty + c.level);
		// At max level there is no next level to divide by, so the bar is full.
		expFillSprite.fillAmount = c.reachedMaxLevel ? 1f : c.expFillAmount;
		iconTexture.mainTexture = c.iconTexture;
		pointsBadgeGO.SetActive(c.owned && c.pointsAvailable > 0);
	}

	void OnClick() {
		UIFrontpage.ShowStats();
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The minions screen: every friend whose high score is not above the player's is a minion here,
/// highest first, with its loot (MinionUpdater); the slots left over show an empty minion
/// (MinionEmptyController), whose click shows the warning on how minions are won.
/// UIMenu.ShowMinions opens it over a hidden menu; Hide brings the menu back.
/// </summary>
public class UIRank : MonoBehaviour {
	public static UIRank instance;

	public GameObject minionPrefab;
	public GameObject minionEmptyPrefab;
	public UIGrid uiGrid;
	public GameObject warningGO;
	public UILabel minionsCountLabel;
	public int slotsTotal = 6;

	void Awake() {
		instance = this;
		gameObject.SetActive(false);
	}

	public void Toggle(bool isShown = true) {
		gameObject.SetActive(isShown);
		ToggleWarning(false);

		if (isShown) {
			Initialize();
		}
	}

	public void Hide() {
		Toggle(false);
		UIMenu.Toggle(true);
		UIStatusBar.Toggle(true);
	}

	public void ToggleWarning(bool isShown) {
		warningGO.SetActive(isShown);
	}

	public void HideWarning() {
		ToggleWarning(false);
	}

	void Initialize() {
		TransformHelper.DestroyChildren(uiGrid.transform);

		List<PlayerStats> minions = new List<PlayerStats>();
		if (MyInfo.friendStatsList != null) {
			foreach (PlayerStats ps in PlayerStats.SortByHighscoreDesc(MyInfo.friendStatsList)) {
				if (ps.isMinion && ps.minionLoot != null) minions.Add(ps);
			}
		}

		int i = 0;
		for (; i < minions.Count; i++) {
			GameObject go = NGUITools.AddChild(uiGrid.gameObject, minionPrefab);
			MinionUpdater minion = go.GetComponent<MinionUpdater>();
			minion.friendStats = minions[i];
			minion.spriteOrder = i;
			minion.UpdateMinion();
		}
		// The names MinionUpdater gives start with the three-digit order, so the empty slots,
		// named the same way, sort after them.
		for (; i < slotsTotal; i++) {
			GameObject go = NGUITools.AddChild(uiGrid.gameObject, minionEmptyPrefab);
			go.name = i.ToString("D3") + " Minion (Empty)";
		}

		minionsCountLabel.text = minions.Count + " / " + Mathf.Max(slotsTotal, minions.Count);

		uiGrid.Reposition();
	}
}

using UnityEngine;

/// <summary>
/// The shop's redeem page: one slot for the stage quest and one for the endless quest, each
/// redeeming its reward once enough quest items are collected.
/// </summary>
public class UIRedeemShop : MonoBehaviour {
	public static UIRedeemShop instance;

	public UIRedeemSlot stageQuestSlot;
	public UIRedeemSlot endlessQuestSlot;
	public GameObject noQuestGO;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Refreshes both slots from QuestDatabase; before the page has first been opened there is
	/// nothing to refresh.
	/// </summary>
	public static void UpdateRedeemPanel() {
		if (instance == null) return;

		instance.stageQuestSlot.gameObject.SetActive(QuestDatabase.hasStageQuest);
		if (QuestDatabase.hasStageQuest) {
			instance.stageQuestSlot.UpdateSlot(QuestDatabase.stageQuest);
		}

		instance.endlessQuestSlot.gameObject.SetActive(QuestDatabase.hasEndlessQuest);
		if (QuestDatabase.hasEndlessQuest) {
			instance.endlessQuestSlot.UpdateSlot(QuestDatabase.endlessQuest);
		}

		instance.noQuestGO.SetActive(!QuestDatabase.hasStageQuest && !QuestDatabase.hasEndlessQuest);
	}
}

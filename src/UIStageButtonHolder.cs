using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "StageButtons" child of a planet: holds its UIStageButton children, looked up by stage.
/// A button's stage server id is read from its name ("LvlBtn" plus the id, e.g. "LvlBtn12"), as
/// UIStageButton itself does, so lookups work before the buttons have started.
/// </summary>
public class UIStageButtonHolder : MonoBehaviour {
	const string BUTTON_NAME_PREFIX = "LvlBtn";

	private List<UIStageButton> buttons;

	List<UIStageButton> stageButtons {
		get {
			if (buttons == null) {
				buttons = new List<UIStageButton>(GetComponentsInChildren<UIStageButton>(true));
			}
			return buttons;
		}
	}

	public int firstStageServerID {
		get {
			int first = -1;
			foreach (UIStageButton button in stageButtons) {
				int id = GetServerID(button);
				if (id > 0 && (first < 0 || id < first)) first = id;
			}
			return first;
		}
	}

	public int lastStageServerID {
		get {
			int last = -1;
			foreach (UIStageButton button in stageButtons) {
				last = Mathf.Max(last, GetServerID(button));
			}
			return last;
		}
	}

	static int GetServerID(UIStageButton button) {
		int id;
		if (Int32.TryParse(button.name.Replace(BUTTON_NAME_PREFIX, string.Empty), out id)) return id;
		return -1;
	}

	public UIStageButton GetUIStageButtonByStageID(int serverID) {
		foreach (UIStageButton button in stageButtons) {
			if (GetServerID(button) == serverID) return button;
		}
		return null;
	}

	public UIStageButton GetUIStageButtonByStageID(Vector3 id) {
		if (!StageDatabase.stages.ContainsKey(id)) return null;
		return GetUIStageButtonByStageID(StageDatabase.stages[id].serverId);
	}

	public Transform GetStageButtonTransByStageID(int serverID) {
		UIStageButton button = GetUIStageButtonByStageID(serverID);
		return button != null ? button.transform : null;
	}

	public Transform GetStageButtonTransByStageID(Vector3 id) {
		UIStageButton button = GetUIStageButtonByStageID(id);
		return button != null ? button.transform : null;
	}

	/// <summary>
	/// Refreshes every button that has started (read its stage).
	/// </summary>
	public void UpdateAllButtons() {
		foreach (UIStageButton button in stageButtons) {
			if (button.stageServerID > 0) button.UpdateButton();
		}
	}
}

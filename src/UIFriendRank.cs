using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The endless menu's high score ranks: the player among up to three friends (MyInfo fills the gap
/// with fixed rivals), and the world's top list (the server's, or the top robots until it has
/// come), with the player's world position from the server.
/// </summary>
public class UIFriendRank : MonoBehaviour {
	public static UIFriendRank instance;

	public GameObject rankRowPrefab;
	public UIGrid friendGrid;
	public UIGrid worldGrid;
	public UILabel myWorldPositionLabel;

	void Awake() {
		instance = this;
	}

	void OnEnable() {
		ReloadRank();
	}

	public void ReloadRank() {
		// Friends are read in ServerManager.Start; until then there is nothing to rank.
		if (MyInfo.friendStatsList == null || MyInfo.myStats == null) return;

		MyInfo.UpdateMyStats();
		FillGrid(friendGrid, MyInfo.GetFriendRankStats());

		List<PlayerStats> worldList = MyInfo.topRankList.Count > 0 ? MyInfo.topRankList : PlayerStats.CreateTopRobotsList();
		FillGrid(worldGrid, worldList);

		myWorldPositionLabel.text = "-";
		if (ServerManager.instance != null) {
			ServerManager.instance.StartCoroutine(ServerManager.instance.GetWorldPosition(myWorldPositionLabel));
		}
	}

	void FillGrid(UIGrid grid, List<PlayerStats> list) {
		TransformHelper.DestroyChildren(grid.transform);

		for (int i = 0; i < list.Count; i++) {
			PlayerStats ps = list[i];
			GameObject go = NGUITools.AddChild(grid.gameObject, rankRowPrefab);
			go.name = i.ToString("D2") + "Rank";

			Transform tf = go.transform;
			tf.Find("Rank").GetComponent<UILabel>().text = string.Empty + (i + 1);
			// The player's own entry may carry an empty name; it shows the display name.
			tf.Find("Name").GetComponent<UILabel>().text = string.IsNullOrEmpty(ps.name) && ps.id == MyInfo.myID ? MyInfo.myDisplayName : ps.displayName;
			tf.Find("Score").GetComponent<UILabel>().text = string.Empty + ps.highscore;
			tf.Find("ProfilePic").GetComponent<UITexture>().mainTexture = ps.profilePic;
		}

		grid.Reposition();
		grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prepare scene's list of friends whose card can be borrowed for the fourth skill slot:
/// friends first, then random players, then the robots. A borrowed friend rests for
/// FRIEND_REST_HOURS before its card can be taken again; random players and robots never rest.
/// The chosen row is currentFriendsRow; when the game starts, its OnClick sets boosterFriendStats.
/// </summary>
public class UIFriendItems : MonoBehaviour {
	public const int FRIEND_REST_HOURS = 4;

	public static UIFriendItems instance;
	public static PlayerStats boosterFriendStats;		// the friend whose card is in slot four
	public static UIFriendsRow currentFriendsRow;		// the chosen row, or null

	public static bool isRandomFriend {
		get { return boosterFriendStats != null && boosterFriendStats.type == PlayerStatsType.Random; }
	}

	public static bool isRobotFriend {
		get { return boosterFriendStats != null && boosterFriendStats.type == PlayerStatsType.Robot; }
	}

	public GameObject friendsRowPrefab;
	public UIGrid uiGrid;

	[HideInInspector] public bool displayed;			// the rows for this prepare scene are built

	void Awake() {
		instance = this;
	}

	public static void Toggle(bool isShown = true) {
		currentFriendsRow = null;
		instance.displayed = false;
		instance.gameObject.SetActive(isShown);

		if (isShown) {
			instance.Initialize();
		}
	}

	void Initialize() {
		CleanUp();

		// The prepare scene waits for displayed, so it is set even if a row fails to build (the
		// error is still logged).
		try {
			int i = 0;
			foreach (PlayerStats ps in GetBoosterFriends()) {
				GameObject go = NGUITools.AddChild(uiGrid.gameObject, friendsRowPrefab);
				// The two-digit prefix keeps the grid in list order.
				go.name = i++.ToString("D2") + "FriendsRow";
				go.GetComponent<UIFriendsRow>().Set(ps);
			}

			uiGrid.Reposition();
			uiGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		} finally {
			displayed = true;
		}
	}

	public void CleanUp() {
		TransformHelper.DestroyChildren(uiGrid.transform);
	}

	/// <summary>
	/// Friends with a card, then random players with a card who are not friends yet, then every
	/// robot.
	/// </summary>
	static List<PlayerStats> GetBoosterFriends() {
		List<PlayerStats> list = new List<PlayerStats>();

		if (MyInfo.friendStatsList != null) {
			foreach (PlayerStats ps in MyInfo.friendStatsList) {
				if (ps.card != null) list.Add(ps);
			}
		}

		if (MyInfo.randomStatsList != null) {
			foreach (PlayerStats ps in MyInfo.randomStatsList) {
				if (ps.card != null && !IsFriend(ps.id)) list.Add(ps);
			}
		}

		list.AddRange(PlayerStats.GetAllRobotStatsRandomOrder());
		return list;
	}

	static bool IsFriend(int playerID) {
		if (MyInfo.friendStatsList == null) return false;
		foreach (PlayerStats ps in MyInfo.friendStatsList) {
			if (ps.id == playerID) return true;
		}
		return false;
	}

	static bool isFriendType(PlayerStats ps) {
		return ps.type == PlayerStatsType.Facebook || ps.type == PlayerStatsType.RandomAdded;
	}

	/// <summary>
	/// Time until a friend's card can be borrowed again; zero or less means it is ready.
	/// </summary>
	public static TimeSpan GetRestTimeLeft(PlayerStats ps) {
		if (!isFriendType(ps)) return TimeSpan.Zero;
		return ps.lastUsed.AddHours(FRIEND_REST_HOURS) - ServerManager.serverTime;
	}

	public static bool IsResting(PlayerStats ps) {
		return GetRestTimeLeft(ps) > TimeSpan.Zero;
	}

	/// <summary>
	/// Takes this friend's card into the run; a friend starts resting and the friend list is saved.
	/// </summary>
	public static void UseFriend(PlayerStats ps) {
		boosterFriendStats = ps;
		if (isFriendType(ps) && IsFriend(ps.id)) {
			ps.lastUsed = ServerManager.serverTime;
			MyInfo.WriteFriendStatsList();
		}
	}
}

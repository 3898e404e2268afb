using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the friend requests in MyInfo.friendRequestsList, each with accept and decline buttons.
/// An accepted player becomes a friend (ready to lend a card at once); the panel closes by itself
/// when no request is left. Closing goes on with UIActiveManager's start-up chain.
/// </summary>
public class UIFriendRequests : MonoBehaviour {
	public static UIFriendRequests instance;

	public GameObject requestRowPrefab;
	public UIGrid uiGrid;
	public UILabel countLabel;

	public static bool isReady {
		get { return MyInfo.hasFriendRequests; }
	}

	void Awake() {
		instance = this;
		gameObject.SetActive(false);
	}

	public static void Toggle(bool isShown = true) {
		instance.gameObject.SetActive(isShown);

		if (isShown) {
			GameState.SwitchState_Enter(CurrentGameState.FriendRequest);
			instance.Initialize();
		}
	}

	public static void Hide() {
		Toggle(false);
		instance.CleanUp();
		UIActiveManager.OnFriendRequestHide();
	}

	public void DoHide() {
		Hide();
	}

	void Initialize() {
		CleanUp();

		int i = 0;
		if (MyInfo.friendRequestsList != null) {
			foreach (PlayerStats ps in MyInfo.friendRequestsList) {
				GameObject go = NGUITools.AddChild(uiGrid.gameObject, requestRowPrefab);
				go.name = i++.ToString("D2") + "Request";
				SetRow(go.transform, ps);
			}
		}
		countLabel.text = string.Empty + i;

		uiGrid.Reposition();
		uiGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}

	void SetRow(Transform tf, PlayerStats ps) {
		tf.Find("Name").GetComponent<UILabel>().text = ps.displayName;
		tf.Find("ProfilePic").GetComponent<UITexture>().mainTexture = ps.profilePic;

		UICardStaticSlot cardSlot = tf.Find("CardSlot").GetComponent<UICardStaticSlot>();
		cardSlot.item = ps.card;
		cardSlot.UpdateSlot();

		// Each row's buttons answer for that row's player.
		tf.Find("ButtonAccept").GetComponent<UIEventTrigger>().onClick = new List<EventDelegate>() {
			new EventDelegate(delegate { Accept(ps); })
		};
		tf.Find("ButtonDecline").GetComponent<UIEventTrigger>().onClick = new List<EventDelegate>() {
			new EventDelegate(delegate { Decline(ps); })
		};
	}

	public void CleanUp() {
		TransformHelper.DestroyChildren(uiGrid.transform);
	}

	public void Accept(PlayerStats ps) {
		AddFriend(ps);
		AfterAnswer();
	}

	public void Decline(PlayerStats ps) {
		MyInfo.DeleteFriendRequest(ps.id);
		AfterAnswer();
	}

	public void AcceptAll() {
		foreach (PlayerStats ps in new List<PlayerStats>(MyInfo.friendRequestsList)) {
			AddFriend(ps);
		}
		AfterAnswer();
	}

	public void DeclineAll() {
		MyInfo.DeleteAllFriendRequests();
		AfterAnswer();
	}

	void AddFriend(PlayerStats ps) {
		MyInfo.DeleteFriendRequest(ps.id);
		// A new friend can lend a card at once and gets minion loot like any other friend.
		PlayerStats.SetNewFriend(ps);
		if (ps.minionLoot == null) ps.minionLoot = new MinionLoot();
		MyInfo.AddFriend(ps);
		ServerManager.instance.StartCoroutine(ServerManager.instance.PostRandomFriend(ps.id));
	}

	void AfterAnswer() {
		if (isReady) {
			Initialize();
		} else {
			Hide();
		}
	}
}

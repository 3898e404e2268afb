/*
 * Holds the signed-in player's identity, high score, and friend, friend-request and random-player
 * lists as static state shared across the game. The identity and score setters write straight
 * through to PlayerPrefs. The friend and request lists are saved as one playerPrefsString row per
 * entry each time they change, and their key is deleted when they are empty. Apart from
 * topRankList, the list fields start null and must be assigned before the methods that index them.
 * StaticReset returns everything to the unset state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class MyInfo {
	public const string KEY_MY_ID = "MyID";
	public const string KEY_MY_FBID = "MyFBID";
	public const string KEY_MY_NAME = "MyName";
	public const string KEY_MY_HIGHSCORE = "EpicHighScore";
	public const string KEY_FRIEND_STATS = "FriendStats";
	public const string KEY_FRIEND_REQUESTS = "FriendRequests";
	/// <summary>
	/// This is the only list created up front. StaticReset clears it instead of nulling it, so it
	/// stays non-null across resets.
	/// </summary>
	public static List<PlayerStats> topRankList = new List<PlayerStats>();
	public static List<PlayerStats> friendStatsList;
	public static List<PlayerStats> friendRequestsList;
	public static List<PlayerStats> randomStatsList;
	public static PlayerStats myStats;

	/// <summary>
	/// -1 marks that no ID or score is set yet. myStudentIdStr and myDisplayName treat any ID of 0
	/// or below as unset.
	/// </summary>
	private static int _myID = -1;
	private static string _myFBID = string.Empty;
	private static string _myName = string.Empty;
	private static int _highscore = -1;
	private static Texture _playerProfilePic;

	/// <summary>
	/// The setter saves to PlayerPrefs on every assignment. The getter never reads PlayerPrefs,
	/// only the field.
	/// </summary>
	public static int myID {
		get{ return _myID; }
		set{
			_myID = value;

			PlayerPrefs.SetInt(KEY_MY_ID, _myID);
		}
	}

	/// <summary>
	/// Zero-pads the ID to SettingConstants.NUM_DIGIT_STUDENT_ID digits and puts a space after the
	/// first four. With eight digits, ID 1234 becomes "00001234" and then "0000 1234".
	/// </summary>
	public static string myStudentIdStr {
		get {
			if (myID <= 0) return "-";

			var str = myID.ToString("D" + SettingConstants.NUM_DIGIT_STUDENT_ID);

			return str.Substring(0, 4) + " " + str.Substring(4);
		}
	}

	public static string myFBID {
		get{ return _myFBID; }
		set{
			_myFBID = value;

			PlayerPrefs.SetString(KEY_MY_FBID, _myFBID);
		}
	}

	public static string myName {
		get{ return _myName; }
		set{ 
			_myName = value;

			PlayerPrefs.SetString(KEY_MY_NAME, _myName);
		}
	}

	public static int highscore {
		get{ return _highscore; }
		set{
			_highscore = value;

			PlayerPrefs.SetInt(KEY_MY_HIGHSCORE, _highscore);
		}
	}

	/// <summary>
	/// Fetched by Facebook ID on first read and cached. A null result is not kept, so the next read
	/// fetches again. StaticReset leaves this cache in place.
	/// </summary>
	public static Texture playerProfilePic {
		get {
			if (_playerProfilePic == null) _playerProfilePic = ServerHelper.GetPlayerProfilePic(myFBID);
			return _playerProfilePic;
		}
	}

	/// <summary>
	/// Query-string fragment for this player; ID 42 gives "players_id=42".
	/// </summary>
	public static string myIDURL {
		get { return "players_id=" + myID; }
	}

	/// <summary>
	/// An empty name falls back to the localized "Player {0}" with the ID when one is set, and
	/// otherwise to a fixed localized name.
	/// </summary>
	public static string myDisplayName {
		get {
			if (string.IsNullOrEmpty(myName)) {
				if (myID > 0) return StringHelper.Localize("Player {0}", string.Empty + myID);
				else return StringHelper.Localize("Milkus");
			}
			return myName;
		}
	}

	public static bool hasFriends {
		get { return friendStatsList != null && friendStatsList.Count > 0; }
	}

	public static bool hasRandomPlayers {
		get { return randomStatsList != null && randomStatsList.Count > 0; }
	}

	public static bool hasFriendRequests {
		get { return friendRequestsList != null && friendRequestsList.Count > 0; }
	}

	/// <summary>
	/// Copies the display name and high score into myStats, which must already be assigned.
	/// </summary>
	public static void UpdateMyStats() {
		myStats.name = myDisplayName;
		myStats.highscore = highscore;
	}

	/// <summary>
	/// Builds a short ranking from the first three friends in stored order (not the three best),
	/// padded with fixed entries scoring 10000, 5000 and 1000 when there are fewer, plus a new
	/// entry for this player, sorted by score descending. For example, one friend at 7000 and a
	/// high score of 3000 gives 10000, 7000, 5000, 3000. Trimming acts on a copy, so
	/// friendStatsList keeps all its entries.
	/// </summary>
	public static List<PlayerStats> GetFriendRankStats() {
		List<PlayerStats> list = PlayerStats.CloneList(friendStatsList);

		if (list.Count >= 3) {
			list.RemoveRange(3, list.Count - 3);
		} else {
			List<PlayerStats> topList = new List<PlayerStats>();
			PlayerStats topStatsUp = new PlayerStats();
			topStatsUp.name = "Milkus";
			topStatsUp.highscore = 10000;
			topStatsUp.profilePic = null;

			topList.Add(topStatsUp);

			topStatsUp = new PlayerStats();
			topStatsUp.name = "Mad Daddy";
			topStatsUp.highscore = 5000;
			topStatsUp.profilePic = null;

			topList.Add(topStatsUp);

			topStatsUp = new PlayerStats();
			topStatsUp.name = "Chicka";
			topStatsUp.highscore = 1000;
			topStatsUp.profilePic = null;

			topList.Add(topStatsUp);

			for (int i = 0, count = (3 - list.Count); i < count; i++) list.Add(topList[i]);
		}

		PlayerStats stats = new PlayerStats();
		stats.id = myID;
		// Uses the raw name, which may be empty, rather than myDisplayName.
		stats.name = myName;
		
		stats.highscore = highscore;
		
		list.Add(stats);

		list = PlayerStats.SortByHighscoreDesc(list);

		return list;
	}

	/// <summary>
	/// Renames only the first friend with that Facebook ID and saves the list; no match changes
	/// nothing.
	/// </summary>
	public static void UpdateFriendNameByFacebookID(string fbID, string name) {
		for (int i = 0, count = friendStatsList.Count; i < count; i++) {
			if (friendStatsList[i].fbID == fbID) {
				friendStatsList[i].name = name;
				WriteFriendStatsList();
				break;
			}
		}
	}

	/// <summary>
	/// A null or empty list deletes the saved key instead of writing an empty array.
	/// </summary>
	public static void WriteFriendStatsList() {
		if (hasFriends == false) {
			PlayerPrefs.DeleteKey(KEY_FRIEND_STATS);
			return;
		}
		
		var numRows = friendStatsList.Count;
		var rows = new string[numRows];
		for (int i = 0; i < numRows; i++) {
			rows[i] = friendStatsList[i].playerPrefsString;
		}
		
		PlayerPrefsX.SetStringArray(KEY_FRIEND_STATS, rows);
	}

	public static void WriteFriendRequestsList() {
		if (friendRequestsList.Count <= 0) {
			PlayerPrefs.DeleteKey(KEY_FRIEND_REQUESTS);
			return;
		}
		
		var numRows = friendRequestsList.Count;
		var rows = new string[numRows];
		for (int i = 0; i < numRows; i++) {
			rows[i] = friendRequestsList[i].playerPrefsString;
		}
		
		PlayerPrefsX.SetStringArray(KEY_FRIEND_REQUESTS, rows);
	}

	/// <summary>
	/// Returns an empty string when no friend has that player ID.
	/// </summary>
	public static string GetFriendName(int fID) {
		for (int i = 0, count = friendStatsList.Count; i < count; i++) {
			if (friendStatsList[i].id == fID) return friendStatsList[i].name;
		}
		
		return string.Empty;
	}

	/// <summary>
	/// 0 doubles as "not found". An empty Facebook ID returns 0 without searching, so it cannot
	/// match friends stored with no Facebook ID, such as those built from a server Hashtable.
	/// </summary>
	public static int GetFriendPlayerIDFomFacebookID(string fbID) {
		if (fbID == string.Empty) return 0;
		for (int i = 0, count = friendStatsList.Count; i < count; i++) {
			if (friendStatsList[i].fbID == fbID) return friendStatsList[i].id;
		}
		return 0;
	}

	/// <summary>
	/// For the Facebook and RandomAdded types, the new PlayerStats gets server time and fresh loot
	/// before it is appended.
	/// </summary>
	public static PlayerStats AddFriend(int playerID, string friendFacebookID, string friendName, PlayerStatsType type = PlayerStatsType.Facebook, CardGameItem item = null) {
		var friendStats = new PlayerStats(playerID, type, friendFacebookID, friendName);
		return AddFriend(friendStats);
	}

	/// <summary>
	/// Appends without a duplicate check, unlike AddFriendRequest, and saves at once.
	/// </summary>
	public static PlayerStats AddFriend(PlayerStats friendStats) {
		friendStatsList.Add(friendStats);
		WriteFriendStatsList();
		
		return friendStats;
	}

	/// <summary>
	/// Returns null and saves nothing when a request with the same player ID is already stored.
	/// </summary>
	public static PlayerStats AddFriendRequest(PlayerStats friendStats) {
		foreach (var fs in friendRequestsList) {
			if (fs.id == friendStats.id) return null;
		}

		friendRequestsList.Add(friendStats);
		WriteFriendRequestsList();
		
		return friendStats;
	}

	/// <summary>
	/// Deletes the friend's picture file, logging any exception without stopping, then removes the
	/// friend and saves. The server delete is started only when no friend has this ID.
	/// </summary>
	public static void DeleteFriend(int playerID) {
		for (int i = 0, count = friendStatsList.Count; i < count; i++) {
			if (friendStatsList[i].id == playerID) {
				try {
					File.Delete("/private" + Application.persistentDataPath + "/friend_" + playerID + ".jpg");
				} catch (Exception) {
					Debug.LogError("No profile pic is found for " + playerID + ", nothing to delete.");
				}

				friendStatsList.RemoveAt(i);
				WriteFriendStatsList();
				return;
			}
		}

		ServerManager.StartDeleteFriend(playerID);
	}

	public static void DeleteFriendRequest(int playerID) {
		// Returning right after Remove keeps the foreach from advancing over the changed list,
		// which would throw.
		foreach (var fs in friendRequestsList) {
			if (fs.id == playerID) {
				friendRequestsList.Remove(fs);
				WriteFriendRequestsList();
				return;
			}
		}
	}

	/// <summary>
	/// The now-empty list makes WriteFriendRequestsList delete the saved key.
	/// </summary>
	public static void DeleteAllFriendRequests() {
		friendRequestsList.Clear();
		WriteFriendRequestsList();
	}

	/// <summary>
	/// Clears the list before starting the server request, so hasRandomPlayers is false until the
	/// list is refilled.
	/// </summary>
	public static void RefreshRandomStats() {
		randomStatsList.Clear();
		
		ServerManager.StartGetRandomStats();
	}

	/// <summary>
	/// Writes the backing fields directly, so the values saved in PlayerPrefs stay as they were.
	/// myStats and the cached picture are not touched.
	/// </summary>
	public static void StaticReset() {
		_myID = -1;
		_myFBID = string.Empty;
		_myName = string.Empty;
		_highscore = -1;

		friendStatsList = null;
		friendRequestsList = null;
		randomStatsList = null;
		topRankList.Clear();
	}
}

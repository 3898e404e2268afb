/*
 * Sends every client request to the game server and applies the replies to the static game stores.
 * Most network methods work the same way inside a Unity coroutine. They build a query URL from
 * ServerURLs, the player id and a timestamp, then wait on a WWW request. They parse the reply into
 * a Hashtable and pass it to ServerHelper.ValidateReturnParam before changing local state. Write
 * calls sign their values with ServerHelper.GetChecksumWithID over the concatenated values plus
 * the time string. Several calls queue work locally when offline for later batch uploads. The
 * static instance set in Awake lets static starters and connectivity handlers launch coroutines on
 * this component.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// A MonoBehaviour only so it can run coroutines and receive pause and quit callbacks. Only one
/// instance is expected, because Awake overwrites the static instance with whichever component woke
/// last.
/// </summary>
public class ServerManager : MonoBehaviour {
	#region Static
	/// <summary>
	/// PlayerPrefs key holding the isHack flag as 1 or 0. The property setter writes it and Awake
	/// reads it back.
	/// </summary>
	private const string KEY_IS_HACK = "ClientIsHack";

	/// <summary>
	/// Assigned in Awake. Most static Start helpers and connectivity handlers dereference it
	/// without a null check, so they must not run before Awake.
	/// </summary>
	public static ServerManager instance = null;

    /// <summary>
    /// When true, request URLs are written to the Unity log just before each WWW request is
    /// created.
    /// </summary>
    public bool debugMode = false;
    /// <summary>
    /// Raised by GetFriendStats as soon as a reply arrives without a transport error, before that
    /// reply is validated. Nothing in this class clears it.
    /// </summary>
    public static bool retrievedfriendStats = false;
	/// <summary>
	/// Raised only after GetTopStats has validated the reply and refilled MyInfo.topRankList.
	/// Nothing in this class clears it.
	/// </summary>
	public static bool retrievedTopStats = false;
    /// <summary>
    /// Cleared in Awake and set by GetServerTime after a successful parse. While false, serverTime
    /// returns the device clock, and GetStamina polls this flag before storing stamina.
    /// </summary>
    public static bool isServerTimeObtained  = false; // retrieved server time
	/// <summary>
	/// Cleared in Awake and set once a GetServerStatus reply validates, whichever maintenance or
	/// update branch runs afterwards.
	/// </summary>
	public static bool isServerStatusObrained = false; // retrieved server status

	/// <summary>
	/// Server clock value parsed from the last successful GetServerTime reply. It is the base that
	/// serverTime projects forward from.
	/// </summary>
	private static DateTime recordedServerTime = DateTime.MinValue;
	/// <summary>
	/// Time.unscaledTime captured at the moment recordedServerTime was stored, so the real seconds
	/// elapsed since the sync can be measured.
	/// </summary>
	private static float serverTimeShift = 0f;
	/// <summary>
	/// Projects the current server time as the synced server value plus the unscaled seconds since
	/// the sync. Example: synced to 12:00:00 when unscaledTime was 30, then read when it is 95,
	/// this gives 12:01:05. Unscaled time keeps a paused or slowed timeScale from skewing the
	/// result.
	/// </summary>
	public static DateTime serverTime {
        get {
            // Before any sync the device's local clock stands in, so timestamps sent before
            // GetServerTime succeeds carry local time.
            if (!isServerTimeObtained) {
                return System.DateTime.Now;
            }

			// AddSeconds throws ArgumentOutOfRangeException when the result leaves the DateTime
			// range. The catch falls back to local time so that every caller building a timestamp
			// keeps working.
			try {
                return recordedServerTime.AddSeconds(Time.unscaledTime - serverTimeShift);
            } catch (Exception) {
				return System.DateTime.Now;
			}
		}
	}

	/// <summary>
	/// Backing field for isHack. Awake loads it straight from PlayerPrefs, skipping the setter and
	/// its write.
	/// </summary>
	private static bool _isHack = false;
	/// <summary>
	/// The flag is part of validateChecksumRaw, so changing it changes what GetValidate compares.
	/// </summary>
	public static bool isHack {
		get {
			return _isHack;
		}
		// Persists the flag before updating the cached field, so the value survives restarts.
		// GetPlayer and PostPlayer set it from the server's is_hack field.
		set {
			PlayerPrefs.SetInt(KEY_IS_HACK, value ? 1 : 0);
			_isHack = value;
		}
	}
	#endregion

	#region Properties
	/// <summary>
	/// Server time formatted to whole seconds with a 24-hour clock. Signed calls read it once into
	/// a local so the same string goes into both the checksum and the URL.
	/// </summary>
	private string nowStr {
		get {
			return serverTime.ToString("yyyy-MM-dd HH:mm:ss");
		}
	}

	/// <summary>
	/// Query fragment carrying the escaped timestamp. The unsigned GET calls append it last.
	/// EscapeURL encodes the space and colons in nowStr.
	/// </summary>
	private string nowStrURL {
		get {
			return "&t=" + WWW.EscapeURL(nowStr);
		}
	}

	/// <summary>
	/// Builds the local state snapshot that GetValidate passes as the expected checksum input. It
	/// starts with pipe-separated version, hack flag, name and highscore, then appends each
	/// subsystem's validateChecksumStr in a fixed order. Reordering or adding a piece changes the
	/// string being compared.
	/// </summary>
	private string validateChecksumRaw {
		get {
            string ret = string.Empty;

			// Example: version 1.2, no hack flag, name P1 and highscore 500 give 1.2|0|P1|500|
			// before the subsystem strings.
			ret += TrackedBundleVersion.Current.version + "|" +
				(isHack ? "1" : "0") + "|" +
				MyInfo.myName + "|" + MyInfo.highscore + "|";

			// The subsystem strings are concatenated with no separator added here, so any
			// delimiting comes from the strings themselves.
			ret += CoinsGemsManager.validateChecksumStr;
			ret += CharacterBag.validateChecksumStr;

			ret += CardDeck.validateChecksumStr;
			ret += CardLibrary.validateChecksumStr;

			ret += ClothingDatabase.validateChecksumStr;
			ret += CharacterDatabase.validateChecksumStr;

			ret += StageManager.validateChecksumStr;

			return ret;
		}
	}
	#endregion

	#region Initialize
	/// <summary>
	/// Publishes the singleton before any other component can call the static helpers. It also
	/// clears both sync flags, so time and status count as unknown until they are fetched again.
	/// </summary>
	void Awake() {
		instance = this;
			
		isServerTimeObtained = false;
		isServerStatusObrained = false;

		// Restores the cached flag without the setter, which would only write the same value back.
		_isHack = PlayerPrefs.GetInt(KEY_IS_HACK, 0) == 1;
	}
		
	/// <summary>
	/// Restores the cached identity from PlayerPrefs. A stored id of 0 marks a player who is not
	/// registered yet, and that makes most server calls here return early.
	/// </summary>
	void Start() {
		MyInfo.myID = PlayerPrefs.GetInt("MyID", 0);
		MyInfo.myFBID = PlayerPrefs.GetString("MyFBID", string.Empty);
		MyInfo.myName = PlayerPrefs.GetString("MyName", string.Empty);
		MyInfo.highscore = PlayerPrefs.GetInt("EpicHighScore", 0);
		// myStats is built from the restored id, social id, display name and highscore. The card,
		// date and last field are passed empty.
		MyInfo.myStats = new PlayerStats(MyInfo.myID, PlayerStatsType.Myself, MyInfo.myFBID,
			MyInfo.myDisplayName, MyInfo.highscore, null, default(DateTime), null);
		// Friend stats and pending requests are kept as string arrays through PlayerPrefsX and
		// turned back into PlayerStats lists by CreateList.
		MyInfo.friendStatsList = PlayerStats.CreateList(PlayerPrefsX.GetStringArray("FriendStats"));
		MyInfo.friendRequestsList = PlayerStats.CreateList(PlayerPrefsX.GetStringArray("FriendRequests"));
	}
	#endregion

	#region Basic server call functions
	/// <summary>
	/// Lets callers yield on NetworkManager's connectivity check and then read
	/// NetworkManager.isOffline. It uses the check's default argument, unlike GetServerTime, which
	/// passes false.
	/// </summary>
	IEnumerator EnsureInternet() {
		yield return StartCoroutine(NetworkManager.instance.EnsureInternet());
	}

	// GET /common/time
	// Sync server time
	public IEnumerator GetServerTime() {
		// Syncs the clock once per reply, using NetworkManager's check with false rather than the
		// wrapper's default.
		yield return StartCoroutine(NetworkManager.instance.EnsureInternet(false));
		// When offline the sync is skipped, so isServerTimeObtained stays false and serverTime
		// keeps returning local time.
		if (NetworkManager.isOffline) {
			yield break;
		}

		// On the first sync the t parameter still carries local time, because serverTime falls
		// back to DateTime.Now until this call succeeds.
		string postURL = ServerURLs.getServerTimeURL + nowStrURL;

		if (debugMode)
			Debug.Log(postURL);

		WWW serverTimeGet = new WWW(postURL);
		yield return serverTimeGet;

		if (serverTimeGet.error != null) {
			Debug.LogWarning("GetServerTime Error: " + serverTimeGet.error);
		} else {
            Debug.Log("Server time: " + serverTimeGet.text);
            // DateTime.Parse uses the current culture and throws on text it cannot read. A throw
            // ends the coroutine before the anchor or flag is set, so the local-clock fallback
            // stays in effect.
            recordedServerTime = DateTime.Parse(serverTimeGet.text);
			// The anchor is taken after the download completes, so travel time is not added. From
			// here serverTime adds real seconds to the parsed value.
			serverTimeShift = Time.unscaledTime;
            isServerTimeObtained = true;

			// These readers run only after the sync flag is set, so any serverTime reads inside
			// them use the server clock rather than the local fallback.
			UILottery.instance.ReadLastFreeDrawTime();
			UIPrepareGame.ReadLastRandomClothingTime();
		}
    }

	// GET /common/status
	public IEnumerator GetServerStatus() {
		// Needs neither a registered id nor a connectivity wait, so it can run before
		// registration. The query carries the id fragment, channel and Android version code. A
		// transport error only logs and leaves isServerStatusObrained false.
		string getURL = ServerURLs.getServerStatusURL + MyInfo.myIDURL 
			+ "&channel=" + ServerHelper.myChannel
			+ "&version_code=" + TrackedBundleVersion.CurrentAndroidBundleVersionCode
			+ nowStrURL;

		if (debugMode)
			Debug.Log(getURL);
		
		WWW serverStatusGet = new WWW(getURL);
		yield return serverStatusGet;
		
		if (serverStatusGet.error != null) {
			Debug.LogWarning("GetServerStatus Error: " + serverStatusGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(serverStatusGet.text);

			// Only a validated reply counts as obtained. The branches below are exclusive:
			// maintenance first, then an explicit update key, then a version comparison.
			if (ServerHelper.ValidateReturnParam(ht, "GetServerStatus", getURL)) {
				isServerStatusObrained = true;

				// Maintenance applies only in SERVER_MODE and only when the value is non-null. Its
				// text goes to the maintenance screen.
				if (ServerSettings.SERVER_MODE && ht.ContainsKey("maintain") && ht["maintain"] != null) {
					ServerHelper.ShowMaintenance(string.Empty + ht["maintain"]);
				} else if (ht.ContainsKey("update")) {
					ServerHelper.isRequiredUpdate = true;
					// Any force key, whatever its value, marks the update as forced. Without it
					// the update is only required.
					ServerHelper.isForceUpdate = ht.ContainsKey("force");
				} else if (ht.ContainsKey("version") && ht["version"].ToString() != TrackedBundleVersion.Current.version) {
					int serverVersion = CSVHelper.GetInt(string.Empty + ht["version"], 0);
					int localVersion = TrackedBundleVersion.CurrentAndroidBundleVersionCode;
					if (localVersion < serverVersion) {
						ServerHelper.isRequiredUpdate = true;
					}
				}
			}
		}
	}

	// GET /promotion
	public IEnumerator GetPromotion() {
		// Skipped for unregistered players. Only a validated reply changes the cached promotion.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string getURL = ServerURLs.getPromotionURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW promotionGet = new WWW(getURL);
		yield return promotionGet;
		
		if (promotionGet.error != null) {
			Debug.LogWarning("GetPromotion Error: " + promotionGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(promotionGet.text);

			if (ServerHelper.ValidateReturnParam(ht, "GetPromotion", getURL)) {
				// Each reply entry becomes a ServerPromotion in the order GetOrderedHashtableArray
				// returns them.
				Hashtable[] promoHashs = ServerHelper.GetOrderedHashtableArray(ht);
				// An empty validated list clears the cache. A transport error or a failed
				// validation leaves the cache as it was.
				if (promoHashs.Length > 0) {
					ServerPromotion[] serverPromotions = new ServerPromotion[promoHashs.Length];
					for (int i = 0; i < promoHashs.Length; i ++) {
						serverPromotions[i] = new ServerPromotion(promoHashs[i]);
					}
					PromotionManager.SetPromotion(serverPromotions);
				} else {
					// Server returns no promotion
					PromotionManager.ClearCachedPromotion();
				}
			}
		}
	}

	// GET /lottery/db_checksum
	public static void CheckLotteryDatabaseChecksums() {
		// One-shot connectivity handler. It unsubscribes itself before restarting the check, so a
		// later reconnect does not launch a second check. Because the checksum coroutine
		// resubscribes when still offline, at most one subscription of this handler exists.
		NetworkManager.connectedInternetEvent -= CheckLotteryDatabaseChecksums;
		instance.StartCoroutine(instance.GetLotteryDatabaseChecksum());
	}

	/// <summary>
	/// Compares the locally stored lottery checksum with the server's. A mismatch downloads the
	/// whole table, while a match goes straight to the player's batch prizes. The id requirement
	/// applies only in SERVER_MODE.
	/// </summary>
	public IEnumerator GetLotteryDatabaseChecksum() {
		if (ServerSettings.SERVER_MODE) {
			if (MyInfo.myID <= 0) {
				yield break;
			}
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			// Subscribes the static handler so the check resumes when NetworkManager reports a
			// connection, then stops.
			NetworkManager.connectedInternetEvent += CheckLotteryDatabaseChecksums;
			yield break;
		}

		string getURL = ServerURLs.getLotteryDatabaseChecksumURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW lotteryDatabaseChecksumGet = new WWW(getURL);
		yield return lotteryDatabaseChecksumGet;
		
		if (lotteryDatabaseChecksumGet.error != null) {
			Debug.LogWarning("GetLotteryDatabaseChecksum Error: " + lotteryDatabaseChecksumGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(lotteryDatabaseChecksumGet.text);

			// A failed comparison with the stored checksum starts the full download. The last
			// argument tells the validator whether a stored checksum exists at all.
			if (!ServerHelper.ValidateReturnParam(ht, LotteryDatabase.databaseChecksumRaw, 
				"GetLotteryDatabaseChecksum", getURL, false, !string.IsNullOrEmpty(LotteryDatabase.databaseChecksumRaw))) {
				StartCoroutine(GetLotteryDatabase());
			} else {
				// Get if last draw time updated
				StartGetLotteryBatchPrizes();
			}
			// The stored checksum is cleared once a reply has been compared, whichever branch ran.
			// A transport error skips this, leaving it for the next attempt.
			LotteryDatabase.databaseChecksumRaw = string.Empty;
		}
	}

	// GET /lottery
	private IEnumerator GetLotteryDatabase() {
		// Reached from the checksum check after a mismatch. A reply that fails validation leaves
		// the existing table unread.
		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string getURL = ServerURLs.getLotteryDatabaseURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW lotteryDatabaseGet = new WWW(getURL);
		yield return lotteryDatabaseGet;
		
		if (lotteryDatabaseGet.error != null) {
			Debug.LogWarning("GetLotteryDatabase Error: " + lotteryDatabaseGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(lotteryDatabaseGet.text);

			// The expected input is recomputed from the rows' id, shop_items_id, amount and
			// target_id. Only a match reads the table and then refreshes the drawn prizes.
			if (ServerHelper.ValidateReturnParam(ht, GetRewardDatabaseHashRaw(ht), 
				"GetLotteryDatabase", getURL, false)) {
				LotteryDatabase.Read(ht);
				// Get if last draw time updated
				StartGetLotteryBatchPrizes();
			} else {
				// Outside SERVER_MODE a rejected table is ignored silently.
				if (ServerSettings.SERVER_MODE) {
					ServerHelper.ShowContactAdmin();
				}
			}
		}
	}

	/// <summary>
	/// Shared by the lottery and login-gift downloads, which carry the same reward columns. The key
	/// order sets the order of values in the input, so changing it changes the string for both.
	/// </summary>
	string GetRewardDatabaseHashRaw(Hashtable ht) {
		return ServerHelper.GetOrderedChecksumRawWithKeys(ht, new string[] {
			"id", "shop_items_id", "amount", "target_id"
		});
	}

	/// <summary>
	/// One-shot connectivity handler for the login-gift check. It removes itself before restarting,
	/// the same way as the lottery handler.
	/// </summary>
	public static void CheckLoginGiftDatabaseChecksums() {
		NetworkManager.connectedInternetEvent -= CheckLoginGiftDatabaseChecksums;
		instance.StartCoroutine(instance.GetLoginGiftDatabaseChecksum());
	}

	/// <summary>
	/// Same checksum-then-download flow as the lottery check, ending in the collected-gift fetch.
	/// This check has no id guard, but both follow-ups return early for an unregistered player.
	/// </summary>
	public IEnumerator GetLoginGiftDatabaseChecksum() {
		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			NetworkManager.connectedInternetEvent += CheckLoginGiftDatabaseChecksums;
			yield break;
		}

		string getURL = ServerURLs.getLoginGiftDatabaseChecksumURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW loginGiftDatabaseChecksumGet = new WWW(getURL);
		yield return loginGiftDatabaseChecksumGet;

		if (loginGiftDatabaseChecksumGet.error != null) {
			Debug.LogWarning("GetLoginGiftDatabaseChecksum Error: " + loginGiftDatabaseChecksumGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(loginGiftDatabaseChecksumGet.text);

			if (!ServerHelper.ValidateReturnParam(ht, LoginGiftDatabase.databaseChecksumRaw,
				"GetLoginGiftDatabaseChecksum", getURL, false, !string.IsNullOrEmpty(LoginGiftDatabase.databaseChecksumRaw))) {
				StartCoroutine(GetLoginGiftDatabase());
			} else {
				StartGetLoginGiftCollected();
			}
			// Cleared after any compared reply. A transport error keeps it for the retry.
			LoginGiftDatabase.databaseChecksumRaw = string.Empty;
		}
	}

	/// <summary>
	/// Requires a registered id even though the URL itself carries none.
	/// </summary>
	private IEnumerator GetLoginGiftDatabase() {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string getURL = ServerURLs.getLoginGiftDatabaseURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW loginGiftDatabaseGet = new WWW(getURL);
		yield return loginGiftDatabaseGet;

		if (loginGiftDatabaseGet.error != null) {
			Debug.LogWarning("GetLoginGiftDatabase Error: " + loginGiftDatabaseGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(loginGiftDatabaseGet.text);

			// Validated with the shared reward-column input before the table is replaced.
			if (ServerHelper.ValidateReturnParam(ht, GetRewardDatabaseHashRaw(ht),
				"GetLoginGiftDatabase", getURL, false)) {
				// Reads the new table, then fetches which gifts the player has already collected
				// against it.
				LoginGiftDatabase.Read(ht);
				StartGetLoginGiftCollected();
			} else {
				if (ServerSettings.SERVER_MODE) {
					ServerHelper.ShowContactAdmin();
				}
			}
		}
	}

	// GET /dailyMission/db_checksum
	public static void CheckDailyMissionDatabaseChecksums() {
		// One-shot connectivity handler for the daily-mission check. It removes itself before
		// restarting, like the other database handlers.
		NetworkManager.connectedInternetEvent -= CheckDailyMissionDatabaseChecksums;
		instance.StartCoroutine(instance.GetDailyMissionDatabaseChecksum());
	}

	/// <summary>
	/// Same checksum flow for daily missions. A match fetches the player's progress directly. A
	/// mismatch downloads the definitions, and that download fetches progress itself when it
	/// finishes.
	/// </summary>
	public IEnumerator GetDailyMissionDatabaseChecksum() {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			NetworkManager.connectedInternetEvent += CheckDailyMissionDatabaseChecksums;
			yield break;
		}

		string getURL = ServerURLs.getDailyMissionDatabaseChecksumURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW dailyMissionDatabaseChecksumGet = new WWW(getURL);
		yield return dailyMissionDatabaseChecksumGet;
		
		// On a transport error the stored checksum is kept, so the next attempt compares against
		// it again.
		if (dailyMissionDatabaseChecksumGet.error != null) {
		} else {
			Hashtable ht = ServerHelper.GetHashtable(dailyMissionDatabaseChecksumGet.text);
			if (!ServerHelper.ValidateReturnParam(ht, DailyMissionDatabase.databaseChecksumRaw,
				"GetDailyMissionDatabaseChecksum", getURL, false, !string.IsNullOrEmpty(DailyMissionDatabase.databaseChecksumRaw))) {
				StartCoroutine(GetDailyMissionDatabase());
			} else {
				StartCoroutine(GetDailyMissions());
			}
			// Cleared after every compared reply, whichever branch ran.
			DailyMissionDatabase.databaseChecksumRaw = string.Empty;
		}
	}

	// GET /dailyMission/getDailyMissionDatabase
	private IEnumerator GetDailyMissionDatabase() {
		// Downloads the mission definitions. Unlike the other table downloads, the URL carries the
		// player id.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string getURL = ServerURLs.getDailyMissionDatabaseURL + MyInfo.myIDURL + nowStrURL;

        if (debugMode)
            Debug.Log(getURL);

		WWW dailyMissionDatabaseGet = new WWW(getURL);
		yield return dailyMissionDatabaseGet;
	
		if (dailyMissionDatabaseGet.error != null) {
			Debug.LogWarning("GetDailyMissionDatabase Error: " + dailyMissionDatabaseGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(dailyMissionDatabaseGet.text);

			// The database is emptied before validation, so a reply that fails the check leaves it
			// empty rather than holding the old missions.
			DailyMissionDatabase.StaticReset();
			if (ServerHelper.ValidateReturnParam(ht, GetDailyMissionDatabaseHashRaw(ht), 
				"GetDailyMissionDatabase", getURL, false)) {
				// Rows sit under consecutive decimal keys from 0. ht.Count bounds the loop and the
				// first missing key ends it, so rows after a gap are not read. Example: keys 0, 1
				// and 3 read two rows.
				for (int i=0, imax=ht.Count; i<imax; i ++) {
					if (!ht.ContainsKey(i.ToString())) {
						break;
					}

					Hashtable ht2 = ht[i.ToString()] as Hashtable;

					// Each row is flattened into the fixed column order of
					// GetDailyMissionDatabaseRow, and DailyMission's constructor reads it by
					// position.
					DailyMission dm = new DailyMission(GetDailyMissionDatabaseRow(ht2));
					DailyMissionDatabase.AddDailyMission(dm);
				}
				// Written once after all rows are added. Progress is then fetched against the
				// fresh definitions.
				DailyMissionDatabase.Write();

                //call dailt mission
                StartCoroutine(GetDailyMissions());
			} else {
				if (ServerSettings.SERVER_MODE) {
					ServerHelper.ShowContactAdmin();
				}
			}
        }
	}
    /// <summary>
    /// Extracts the twelve mission columns in a fixed order. DailyMission reads them by position,
    /// so reordering the keys shifts its fields.
    /// </summary>
    private string[] GetDailyMissionDatabaseRow(Hashtable ht) {
        return ServerHelper.GetStringArray(ht, new string[] {
                        "id", "type",  "target", "low_require", "low_shop_items_id", "low_reward",
                        "mid_require", "mid_shop_items_id", "mid_reward", "high_require", "high_shop_items_id",  "high_reward"});
    }

	/// <summary>
	/// The same twelve keys, used to recompute the checksum input over every row of the reply.
	/// </summary>
	string GetDailyMissionDatabaseHashRaw(Hashtable ht) {
		return ServerHelper.GetOrderedChecksumRawWithKeys(ht, new string[] {
			"id", "type",  "target", "low_require", "low_shop_items_id", "low_reward",
			"mid_require", "mid_shop_items_id", "mid_reward", "high_require", "high_shop_items_id",  "high_reward"});
	}

	// GET /player/validate
	public IEnumerator GetValidate() {
		// Sends only the id and time and passes validateChecksumRaw, the local snapshot, as the
		// expected input. In SERVER_MODE the reply is only checked. Otherwise a mismatch makes the
		// client upload its local state.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string getURL = ServerURLs.getValidateURL + MyInfo.myIDURL + nowStrURL + "&new=1";

		if (debugMode)
			Debug.Log(getURL);

		WWW validateGet = new WWW(getURL);
		yield return validateGet;
		
		if (validateGet.error != null) {
			Debug.LogWarning("GetValidate Error: " + validateGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(validateGet.text);

			if (ServerSettings.SERVER_MODE) {
				ServerHelper.ValidateReturnParam(ht, validateChecksumRaw,
					"GetValidate", getURL);
			} else if (!ServerHelper.ValidateReturnParam(ht, validateChecksumRaw,
				"GetValidate", getURL, false, false)) {				
				// GetPlayer starts without being awaited, so it refreshes isHack alongside the
				// uploads. The uploads run one after another: player, cards, clothing, then
				// characters. Passing false makes them non-register uploads, which for cards adds
				// levels and attributes.
				StartCoroutine(GetPlayer());
				yield return StartCoroutine(PostPlayer());
				yield return StartCoroutine(PostAllCards(false));
				yield return StartCoroutine(PostAllClothings(false));
				yield return StartCoroutine(PostAllCharacters());
			}
		}
	}

	// GET /player
	public IEnumerator GetPlayer(Action<ServerPlayer> result = null) {
		// The callback is optional. Without it the call still refreshes isHack outside
		// SERVER_MODE.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

        string getURL = ServerURLs.getPlayerURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW playerGet = new WWW(getURL);
		yield return playerGet;
		
		if (playerGet.error != null) {
			Debug.LogWarning("GetPlayer Error: " + playerGet.error);
        } else {
			Hashtable ht = ServerHelper.GetHashtable(playerGet.text);

			// In SERVER_MODE the reply is checked over the full player record. Otherwise only the
			// is_hack field is covered.
			string checksum = string.Empty;
			if (ServerSettings.SERVER_MODE) {
				checksum = GetPlayerReturnHashRaw(ht);
			} else {
				checksum = ServerHelper.GetChecksumRaw(ht,
					"is_hack");
			}

			if (ServerHelper.ValidateReturnParam(ht, checksum,
				"GetPlayer", getURL)) {
				if (!ServerSettings.SERVER_MODE && ht.ContainsKey("is_hack")) {
					// The value is compared as text with 1, so any other value clears the flag,
					// and the setter persists it. The key is read only outside SERVER_MODE.
					isHack = string.Empty + ht["is_hack"] == "1";
				}
				if (result != null) {
					result(new ServerPlayer(ht));
				}
			}
        }
	}

	// GET /player/facebook_id
	public IEnumerator GetFacebookPlayer(Action<ServerPlayer> result) {
		// Looks up the server player linked to MyInfo.myFBID. result is required here and runs
		// only for a validated reply.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string getURL = ServerURLs.getFacebookPlayerURL + MyInfo.myIDURL 
			+ "&facebook_id=" + MyInfo.myFBID + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW facebookPlayerGet = new WWW(getURL);
		yield return facebookPlayerGet;
		
		if (facebookPlayerGet.error != null) {
			Debug.LogWarning("GetFacebookPlayer Error: " + facebookPlayerGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(facebookPlayerGet.text);

			if (ServerHelper.ValidateReturnParam(ht, GetPlayerReturnHashRaw(ht),
				"GetFacebookPlayer", getURL, false)) {
				result(new ServerPlayer(ht));
			}
		}
	}


	/// <summary>
	/// Checksum input over eleven player fields in a fixed order. Both player lookups use it, so
	/// reordering changes both.
	/// </summary>
	string GetPlayerReturnHashRaw(Hashtable ht) {
		return ServerHelper.GetChecksumRaw(ht, new string[] {
			"id", "facebook_id", "name", "coins", "gems",
			"keys", "golden_keys", "magnifiers",
			"epic_highscore", "bag_size", "games_played"
		});
	}

	// GET /player/stamina
	// Calling this function from GameManager at game start
	public IEnumerator GetStamina(Action<bool> result) {
		// Has neither an id guard nor a connectivity wait. result gets false on a transport or
		// validation failure and true once stamina has been stored.
		string getURL = ServerURLs.getStaminaURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW staminaGet = new WWW(getURL);
		yield return staminaGet;
		
		if (staminaGet.error != null) {
			Debug.LogWarning("GetStamina Error: " + staminaGet.error);
			result(false);
        } else {
			Hashtable ht = ServerHelper.GetHashtable(staminaGet.text);

			if (!ServerHelper.ValidateReturnParam(ht, GetStaminaReturnHashRaw(ht),
				"GetStamina", getURL)) {
				result(false);
			} else {
				// A validated reply missing either field sets stamina to 0 at the current
				// serverTime and reports the problem before failing.
				if (!ht.ContainsKey("stamina") || !ht.ContainsKey("date_updated")) {					
					Debug.LogWarning("GetStamina: no stamina returned");
					StartCoroutine(PostError(11, "GetStamina: no stamina returned"));
					StaminaManager.SetStamina(0, serverTime);
					result(false);
					yield break;
				}

				// Holds the update until GetServerTime has succeeded, checking once per frame. If
				// the sync never completes, result is not called.
				while (!isServerTimeObtained)
					yield return null;
				
				// The values 0 and default(DateTime) are the fallbacks passed to the parsers.
				StaminaManager.SetStamina(CSVHelper.GetInt(string.Empty + ht["stamina"], 0),
					CSVHelper.GetDatTime(string.Empty + ht["date_updated"], default(DateTime)));
				result(true);
			}
        }
	}

	string GetStaminaReturnHashRaw(Hashtable ht) {
		return ServerHelper.GetChecksumRaw(ht,
			"stamina", "date_updated");
	}

	// GET /cards
	public IEnumerator GetAllCards(Action<string[]> result) {
		// Fetches the owned card strings. UpdateCards reads the first three as deck slots and the
		// rest as library slots.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

        string getURL = ServerURLs.getAllCardsURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW allCardsGet = new WWW(getURL);
		yield return allCardsGet;
		
		if (allCardsGet.error != null) {
			Debug.LogWarning("GetAllCards Error: " + allCardsGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(allCardsGet.text);

			// Cards arrive as indexed strings. The checksum input is computed over the collected
			// array rather than per key.
			string[] returnStrList = ServerHelper.GetOrderedStringArray(ht);

			if (ServerHelper.ValidateReturnParam(ht, ServerHelper.GetChecksumRaw(returnStrList),
				"GetAllCards", getURL)) {
				result(returnStrList);
			}
		}
	}

	// GET /clothings
	public IEnumerator GetAllClothings(Action<ServerClothes[]> result) {
		// Only clothings_id is covered by the checksum. Each validated entry becomes a
		// ServerClothes in the returned order.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

        string getURL = ServerURLs.getAllClothingsURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW allClothesGet = new WWW(getURL);
		yield return allClothesGet;

		if (allClothesGet.error != null) {
			Debug.LogWarning("GetAllClothes Error: " + allClothesGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(allClothesGet.text);

			if (ServerHelper.ValidateReturnParam(ht, GetClothesReturnHashRaw(ht),
				"GetAllClothes", getURL)) {
				
				// Entries are converted in the order GetOrderedHashtableArray returns them.
				var htArray = ServerHelper.GetOrderedHashtableArray(ht);

				ServerClothes[] tmp = new ServerClothes[htArray.Length];
				for (int i = 0; i < htArray.Length; i++) {
					tmp[i] = new ServerClothes(htArray[i]);
				}
				
				result(tmp);
			}
        }
	}

	string GetClothesReturnHashRaw(Hashtable ht) {
		return ServerHelper.GetOrderedChecksumRawWithKeys(ht, "clothings_id");
	}

	// GET /stages
	public IEnumerator GetStagePassed(Action<Dictionary<int, int>> result) {
		// Builds a map from stage id to star count for the caller.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string getURL = ServerURLs.getStagePassedURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW stagePassedGet = new WWW(getURL);
        yield return stagePassedGet;

		if (stagePassedGet.error != null) {
			Debug.LogWarning("GetStagePassed Error: " + stagePassedGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(stagePassedGet.text);

			if (ServerHelper.ValidateReturnParam(ht, GetStagePassedReturnHashRaw(ht),
				"GetStagePassed", getURL)) {
				
				Dictionary<int, int> tmp = new Dictionary<int, int>();
				var htArray = ServerHelper.GetOrderedHashtableArray(ht);
				for (int i = 0; i<htArray.Length; i ++) {
					// Dictionary.Add throws on a repeated id, which would end the coroutine before
					// result runs. Missing values fall back to 0.
					tmp.Add(CSVHelper.GetInt(string.Empty + htArray[i]["id"], 0), 
						CSVHelper.GetInt(string.Empty + htArray[i]["stars"], 0));
				}

				result(tmp);
			}
        }
	}

	/// <summary>
	/// Covers each row's id and stars in that order.
	/// </summary>
	string GetStagePassedReturnHashRaw(Hashtable ht) {
		return ServerHelper.GetOrderedChecksumRawWithKeys(ht, "id", "stars");
	}

	// GET /characters
	public IEnumerator GetCharacters(Action<ServerCharacter[]> result) {
		// Converts each validated entry into a ServerCharacter. UpdateCharacters writes the array
		// as a whole.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

        string getURL = ServerURLs.getCharactersURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW ownedCharacterGet = new WWW(getURL);
		yield return ownedCharacterGet;
		
		if (ownedCharacterGet.error != null) {
			Debug.LogWarning("GetCharacters Error: " + ownedCharacterGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(ownedCharacterGet.text);

			if (ServerHelper.ValidateReturnParam(ht, GetCharactersReturnHashRaw(ht),
				"GetCharacters", getURL)) {
				var htList = ServerHelper.GetOrderedHashtableArray(ht);

				ServerCharacter[] tmp = new ServerCharacter[htList.Length];
				for (int i = 0; i < htList.Length; i++) {
					tmp[i] = new ServerCharacter(htList[i]);
				}

				result(tmp);
			}
        }
	}

	/// <summary>
	/// Covers id, level, experience and the four powerup values for each character, in the same
	/// order PostAllCharacters signs them.
	/// </summary>
	string GetCharactersReturnHashRaw(Hashtable ht) {
		return ServerHelper.GetOrderedChecksumRawWithKeys(ht, 
			"characters_id", "level", "exp",
			"powerup_hp", "powerup_mp", "powerup_candy", "powerup_milk");
	}

	// GET /pets
	public IEnumerator GetAllPets(System.Action<string[]> result) {
		// Same shape as GetAllCards: indexed strings collected into an array, and the checksum
		// input computed over that array.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string getURL = ServerURLs.getAllPetsURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW allLibraryCardsGet = new WWW(getURL);
		yield return allLibraryCardsGet;
		
		if (allLibraryCardsGet.error != null) {
			Debug.LogWarning("GetAllPets Error: " + allLibraryCardsGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(allLibraryCardsGet.text);
			
			string[] returnStrList = ServerHelper.GetOrderedStringArray(ht);

			if (ServerHelper.ValidateReturnParam(ht, ServerHelper.GetChecksumRaw(returnStrList), 
				"GetAllPets", getURL)) {
				result(returnStrList);
			}
        }
	}

	// GET /player/powerups
    private string GetPlayerPowerupsReturnHashRaw(Hashtable ht) {
		// Checksum input over the four powerup fields of a single player reply.
		return ServerHelper.GetChecksumRaw(ht, "powerup_hp", "powerup_mp",
		    "powerup_candy", "powerup_milk");
	}

	// GET /clothings/weared
	public IEnumerator SyncWearedClothes() {
        // Fetches the worn outfit and applies it through UpdateWearedClothings. If the fetch is
        // skipped or fails, nothing local changes.
        yield return StartCoroutine(GetWearedClothings((ServerClothesWeared value) => {
            UpdateWearedClothings(value);
        }));
    }

	/// <summary>
	/// Private fetch used by SyncWearedClothes. result runs only for a validated reply.
	/// </summary>
	private IEnumerator GetWearedClothings(Action<ServerClothesWeared> result) {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

        string getURL = ServerURLs.getWearedClothingsURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW wearedClothingsGet = new WWW(getURL);
		yield return wearedClothingsGet;
		
		if (wearedClothingsGet.error != null) {
			Debug.LogWarning("GetWearedClothes Error: " + wearedClothingsGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(wearedClothingsGet.text);

			if (ServerHelper.ValidateReturnParam(ht, GetWearedClothesReturnHashRaw(ht),
				"GetWearedClothes", getURL)) {
                result(new ServerClothesWeared(ht));
            }
        }
	}
		
	/// <summary>
	/// The seven slot keys, in the same order UpdateWearedClothings writes the slots.
	/// </summary>
	string GetWearedClothesReturnHashRaw(Hashtable ht) {
		return ServerHelper.GetChecksumRaw(ht, "headwear", "handwear",
			"eyewear", "shoes", "pacificier", "clothes", "bag");
	}

	// GET /characters/active
	public IEnumerator SyncActiveCharacter() {
		// Fetches the active character id and applies it through UpdateActiveCharacter.
		yield return StartCoroutine(GetActiveCharacter((int value) => {
            UpdateActiveCharacter(value);
        }));
	}

	/// <summary>
	/// Only the active field is covered by the checksum input.
	/// </summary>
	private IEnumerator GetActiveCharacter(Action<int> result) {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

        string getURL = ServerURLs.getActiveCharacterURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW activeCharacterGet = new WWW(getURL);
		yield return activeCharacterGet;
		
		if (activeCharacterGet.error != null) {
			Debug.LogWarning("GetActiveCharacter Error: " + activeCharacterGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(activeCharacterGet.text);
			
			if (ServerHelper.ValidateReturnParam(ht, ServerHelper.GetChecksumRaw(ht, "active"),
				"GetWearedClothes", getURL)) {
                // The value is a character id. UpdateActiveCharacter ignores ids of 0 or less.
                result(CSVHelper.GetInt(ht["active"].ToString(), 0));
            }
        }
	}

	// GET /pets/active
	public IEnumerator SyncActivePet() {
		// Fetches the active pet index and applies it through UpdateActivePet.
		yield return StartCoroutine(GetActivePet((int value) => {
            UpdateActivePet(value);
        }));
	}

	public IEnumerator GetActivePet(Action<int> result) {
		if (MyInfo.myID <= 0) {
			// For an unregistered player the choice is made locally: the first owned pet, or -1
			// when none are owned. result is not called in that case.
			PetDatabase.currentPetIndex = PetDatabase.ownedPets.Count > 0 ? 0 : -1;
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

        string getURL = ServerURLs.getActivePetURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW activePetGet = new WWW(getURL);
		yield return activePetGet;
		
		if (activePetGet.error != null) {
			Debug.LogWarning("GetActivePet Error: " + activePetGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(activePetGet.text);
			
			if (ServerHelper.ValidateReturnParam(ht, ServerHelper.GetChecksumRaw(ht, "active"),
				"GetActivePet", getURL)) {
				// The value is stored directly as the pet index, the same quantity PostActivePet
				// sends.
				result(CSVHelper.GetInt(ht["active"].ToString(), 0));
			}
        }
	}

	// GET /player/facebookFriendStats
	public IEnumerator GetFriendStats() {
		// Merges the server's friend list into MyInfo.friendStatsList. Known friends are updated
		// in place, new ones are added, friends the server no longer returns are removed, and the
		// list is then sorted by highscore.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

        string getURL = ServerURLs.getFriendStatsURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW friendStatsGet = new WWW(getURL);
		yield return friendStatsGet;
		
		if (friendStatsGet.error != null) {
			Debug.LogWarning("GetFriendStats Error: " + friendStatsGet.error);
		} else {

			// Set as soon as a reply arrives, before validation.
			retrievedfriendStats = true;
			
			Hashtable ht = ServerHelper.GetHashtable(friendStatsGet.text);

			if (ServerHelper.ValidateReturnParam(ht, GetPlayerStatsReturnHashRaw(ht),
				"GetFriendStats", getURL, false)) {
                // The clone starts with every cached friend, and each one matched below is removed
                // from it, so what remains are the friends to drop. Example: cached 1, 2, 3 and
                // server 2, 3, 4 update 2 and 3, add 4 and remove 1.
                List<PlayerStats> friendStatsListClone = PlayerStats.CloneList(MyInfo.friendStatsList);

                var htArray = ServerHelper.GetOrderedHashtableArray(ht);
				foreach (Hashtable ht2 in htArray) {
					int id = CSVHelper.GetInt(string.Empty + ht2["id"], 0);
					bool found = false;

					// Parsed once per entry, so its character and clothing can either be copied
					// onto an existing friend or the whole object added as a new friend.
					PlayerStats thisFriendStats = new PlayerStats(ht2, PlayerStatsType.RandomAdded);
					foreach (PlayerStats friendStats in MyInfo.friendStatsList) {
						if (friendStats.id == id) {
                            friendStatsListClone.Remove(friendStats);

							friendStats.name = string.Empty + ht2["name"];
                            friendStats.highscore = CSVHelper.GetInt(string.Empty + ht2["epic_highscore"], 0);
							// The card is replaced only when the server sends a non-empty one.
							// Otherwise the cached card stays.
							if (!string.IsNullOrEmpty(string.Empty + ht2["friend_card"])) {
                                friendStats.card = CardGameItem.CreateFromPlayerPrefs(string.Empty + ht2["friend_card"]);
							}
							friendStats.activedCharacter = thisFriendStats.activedCharacter;
							friendStats.wearedClothing = thisFriendStats.wearedClothing;
							found = true;
							break;
						}
					}
					
					if (!found) {
						MyInfo.AddFriend(thisFriendStats);
					}
				}

                // Removal runs after the merge, so the loop above never sees the list change while
                // iterating it. The list is written after each removal.
                foreach (PlayerStats friendStats in friendStatsListClone) {
                    MyInfo.friendStatsList.Remove(friendStats);
                    MyInfo.WriteFriendStatsList();
                }
				
				// Sort by highscore
				MyInfo.friendStatsList = PlayerStats.SortByHighscore(MyInfo.friendStatsList);
			}
        }
    }

	// GET /player/randomStats
	public static void StartGetRandomStats() {
		// Launches GetRandomStats on the singleton for callers outside a coroutine.
		instance.StartCoroutine(instance.GetRandomStats());
	}

    /// <summary>
    /// Replaces MyInfo.randomStatsList with the players the server returns.
    /// </summary>
    public IEnumerator GetRandomStats() {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

        string getURL = ServerURLs.getRandomStatsURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW randomStatsGet = new WWW(getURL);
		yield return randomStatsGet;
		
		if (randomStatsGet.error != null) {
			Debug.LogWarning("GetRandomStats Error: " + randomStatsGet.error);
		} else {
			// The list is reset once a reply arrives, so a reply that fails validation leaves it
			// empty.
			MyInfo.randomStatsList = new List<PlayerStats>();
			
			Hashtable ht = ServerHelper.GetHashtable(randomStatsGet.text);
			
			if (ServerHelper.ValidateReturnParam(ht, GetPlayerStatsReturnHashRaw(ht), 
				"GetRandomStats", getURL, false)) {
                var htArray = ServerHelper.GetOrderedHashtableArray(ht);
                foreach (Hashtable ht2 in htArray) {
					// int.Parse throws on a missing or non-numeric id, which would end the
					// coroutine partway through the list.
					int id = int.Parse(ht2["id"].ToString());
					string name = string.Empty + ht2["name"];
					
					// Random players carry no social id or date. Their card is built from the
					// friend_card string.
					PlayerStats fs = new PlayerStats(id, PlayerStatsType.Random, string.Empty, name, 
						CSVHelper.GetInt(string.Empty + ht2["epic_highscore"], 0),
						CardGameItem.CreateFromPlayerPrefs(string.Empty + ht2["friend_card"]),
						default(DateTime),
                        null);
					MyInfo.randomStatsList.Add(fs);
				}
			}
		}
    }

	/// <summary>
	/// Shared by the friend and random lists. Covers id, name, highscore and card for every entry,
	/// in that order.
	/// </summary>
	string GetPlayerStatsReturnHashRaw(Hashtable ht) {
		return ServerHelper.GetOrderedChecksumRawWithKeys(ht, "id", "name", "epic_highscore", "friend_card");
	}

	// GET /player/requests
	public IEnumerator GetFriendRequests() {
		// Adds each validated request through MyInfo.AddFriendRequest.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

        string getURL = ServerURLs.getFriendRequestsURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW friendRequestsGet = new WWW(getURL);
        yield return friendRequestsGet;

		if (friendRequestsGet.error != null) {
			Debug.LogWarning("GetFriendRequests Error: " + friendRequestsGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(friendRequestsGet.text);

			if (ServerHelper.ValidateReturnParam(ht, 
				ServerHelper.GetOrderedChecksumRawWithKeys(ht, "id", "name", "friend_card"),
				"GetFriendRequests", getURL, false)) {
                var htArray = ServerHelper.GetOrderedHashtableArray(ht);
                foreach (Hashtable ht2 in htArray) {
					int id = CSVHelper.GetInt(string.Empty + ht2["id"], 0);
					string name = string.Empty + ht2["name"];
					
					// Highscore is passed as 0. The checksum input covers only id, name and card.
					PlayerStats fs = new PlayerStats(id, PlayerStatsType.Random, string.Empty, name, 0,
						CardGameItem.CreateFromPlayerPrefs(string.Empty + ht2["friend_card"]),
						default(DateTime),
                        null);
					MyInfo.AddFriendRequest(fs);
				}
			}
        }
	}

	// GET /player/topStats
	public IEnumerator GetTopStats() {
		// Rebuilds MyInfo.topRankList from the first 25 ranked players and gives each a profile
		// picture.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
        string getURL = ServerURLs.getTopStatsURL + "limit=" + 25 + nowStrURL;
        
		if (debugMode)
			Debug.Log (getURL);
		
		WWW topStatsGet = new WWW (getURL);
		yield return topStatsGet;
		
		if (topStatsGet.error != null) {
			Debug.LogWarning ("GetTopStats Error: " + topStatsGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(topStatsGet.text);
			
			// This overload validates without any expected checksum input.
			if (ServerHelper.ValidateReturnParam(ht,  "GetTopStats", getURL)) {
				MyInfo.topRankList.Clear();
                var htArray = ServerHelper.GetOrderedHashtableArray(ht);
                foreach (Hashtable ht2 in htArray) {
					PlayerStats fs = new PlayerStats(ht2, PlayerStatsType.RandomAdded);
					// Parsed with the RandomAdded constructor, then relabelled Random.
					fs.type = PlayerStatsType.Random;

					// The picture coroutine contains no yield return, so StartCoroutine runs it to
					// completion at once and profilePic is set before the player is added.
					StartCoroutine(GetPlayerProfilePicCoroutine(fs.fbID, delegate(Texture2D value) {
						fs.profilePic = value;
                    } ));

					MyInfo.topRankList.Add(fs);
				}

				retrievedTopStats = true;
			}
		}
	}

	// GET /player/getWorldPosition
    public IEnumerator GetWorldPosition(UILabel label) {
		// Writes the player's rank text straight into the given label.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
        
		string getURL = ServerURLs.getWorldPositionURL + MyInfo.myIDURL + nowStrURL;
        
		if (debugMode)
			Debug.Log(getURL);

		WWW worldPositionGet = new WWW(getURL);
		yield return worldPositionGet;
        
		if (worldPositionGet.error != null) {
			Debug.LogWarning("GetWorldPosition Error: " + worldPositionGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(worldPositionGet.text);
            
			// The expected input is the pos value followed by a pipe. ToString on a missing pos
			// throws before validation.
			if (ServerHelper.ValidateReturnParam(ht,  
				ht["pos"].ToString() + "|",
				"GetWorldPosition", getURL, false)) {
				label.text = ht["pos"].ToString();
			}
        }
    }

	// GET /mails
	public IEnumerator GetMails() {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string getURL = ServerURLs.getMailsURL + MyInfo.myIDURL + nowStrURL;
		
		if (debugMode)
			Debug.Log(getURL);
		
		WWW mailsGet = new WWW(getURL);
		yield return mailsGet;
		
		if (mailsGet.error != null) {
			Debug.LogWarning (("Error GetMails: " + mailsGet.error));
		} else {
			if (mailsGet.text.Length <= 0) { 
				//null return
				yield break;
			}
		}
	}

	// GET /player/medals
	private IEnumerator GetMedals() {
		// Applies each returned medal row to its Medal and collects every medal holding a rank
		// into medalsObtained.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string getURL = ServerURLs.getMedalsURL + MyInfo.myIDURL + nowStrURL;
		
		if (debugMode)
			Debug.Log (getURL);
		
		WWW medalsDGet = new WWW (getURL);
		yield return medalsDGet;
		
		if (medalsDGet.error != null) {
			Debug.LogWarning ("GetMedals Error: " + medalsDGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(medalsDGet.text);
			
			if (ServerHelper.ValidateReturnParam (ht, GetMedalsHashRaw(ht), "GetMedals", getURL)) {
				// Reset happens only after validation, so a rejected reply keeps the previous
				// progress.
				MedalDatabase.ResetProgress();

				// Rows are read from keys 0, 1, 2 and so on until one is missing, the same pattern
				// as the mission download.
				for (int i=0, imax=ht.Count; i<imax; i ++) {
					if (!ht.ContainsKey(i.ToString())) {
						break;
					}

					Hashtable ht2 = ht[i.ToString()] as Hashtable;
					Medal m = MedalDatabase.GetMedal(int.Parse(ht2["medals_id"].ToString()));
					// count may be null in a row and then counts as 0. The other fields go through
					// int.Parse, which throws on bad text.
					m.UpdateFromServer(
						int.Parse(ht2["current_rank"].ToString()), 
						int.Parse(ht2["rewarded_rank"].ToString()), 
						ht2["count"] == null ? 0 : int.Parse(ht2["count"].ToString()));

					// Only medals whose rank is not None are listed as obtained.
					if (m.currRank != Medal.Rank.None) {
						MedalDatabase.medalsObtained.Add(m);
					}
				}
			}
		}
	}

	string GetMedalsHashRaw(Hashtable ht) {
		return ServerHelper.GetOrderedChecksumRawWithKeys(ht, 
			"medals_id", "current_rank", "rewarded_rank", "count");
	}

	// GET /player/dailyMission
	public IEnumerator GetDailyMissions() {
		// Hands the whole validated reply to DailyMissionManager as the player's progress list.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string getURL = ServerURLs.getDailyMissionsURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW dailyMissionsChecksumGet = new WWW(getURL);
		yield return dailyMissionsChecksumGet;
		
		if (dailyMissionsChecksumGet.error != null) {
			Debug.LogWarning("GetDailyMissions Error: " + dailyMissionsChecksumGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(dailyMissionsChecksumGet.text);

			if (ServerHelper.ValidateReturnParam(ht, GetDailyMissionsHashRaw(ht),
				"GetDailyMissions", getURL, false)) {
				DailyMissionManager.SetDailyMissionProgressList(ht);
			}
		}
	}

	/// <summary>
	/// Covers mission id, count and the completed and rewarded flags for every row.
	/// </summary>
	string GetDailyMissionsHashRaw(Hashtable ht) {
		return ServerHelper.GetOrderedChecksumRawWithKeys(ht, 
			"daily_missions_id", "count", "completed", "rewarded");
	}

	// GET /player/lotteryPrize
	public static void StartGetLotteryBatchPrizes() {
		// Launches the prize fetch on the singleton. The lottery checksum flow and the lottery
		// download both call it.
		instance.StartCoroutine(instance.GetLotteryBatchPrizes());
	}

	/// <summary>
	/// Has no id guard. Only the lottery_prizes field is covered, and the whole reply goes to
	/// UILottery.
	/// </summary>
	public IEnumerator GetLotteryBatchPrizes() {
		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string getURL = ServerURLs.getLotteryBatchPrizes + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW lotteryBatchDrawsGet = new WWW(getURL);
		yield return lotteryBatchDrawsGet;
		
		if (lotteryBatchDrawsGet.error != null) {
			Debug.LogWarning("GetLotteryBatchPrizes Error: " + lotteryBatchDrawsGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(lotteryBatchDrawsGet.text);

			if (ServerHelper.ValidateReturnParam(ht, 
				ServerHelper.GetChecksumRaw(ht, "lottery_prizes"),
				"GetLotteryBatchPrizes", getURL)) {
				UILottery.SetDrawnLotteryItems(ht);
			}
		}
	}

    //  GET /player/getLoginGiftCollected
    public static void StartGetLoginGiftCollected() {
		// Launches the collected-gift fetch on the singleton, as used after the login-gift checks.
		instance.StartCoroutine(instance.GetLoginGiftCollected());
	}

    /// <summary>
    /// Sets the collected state from a validated reply.
    /// </summary>
    public IEnumerator GetLoginGiftCollected() {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string getURL = ServerURLs.getLoginGiftCollectedURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(getURL);

		WWW loginGiftCollectedGet = new WWW(getURL);
        yield return loginGiftCollectedGet;

		if (loginGiftCollectedGet.error != null) {
			Debug.LogWarning("GetLoginGiftCollected Error: " + loginGiftCollectedGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(loginGiftCollectedGet.text);

			if (ServerHelper.ValidateReturnParam(ht, GetLoginGiftCollectedHashRaw(ht),
				"GetLoginGiftCollected", getURL)) {
				LoginGiftDatabase.SetLoginGiftCollected(ht);
            }
        }
    }

	/// <summary>
	/// Checksum input over the four collection fields, in a fixed order.
	/// </summary>
	string GetLoginGiftCollectedHashRaw(Hashtable ht) {
		return ServerHelper.GetChecksumRaw(ht, "date_last_daily_collected", 
			"monthly_collected", "iap_total", "iap_collected");
	}

	// GET /player/getQuests
	public IEnumerator GetQuests(bool updateUI = false) {
		// When updateUI is true the redeem panel is refreshed after the quests are read.
		// PostQuestReward passes true.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
        string getURL = ServerURLs.getQuestsURL + MyInfo.myIDURL + nowStrURL;
        
		if (debugMode)
			Debug.Log(getURL);

		WWW questsGet = new WWW(getURL);
		yield return questsGet;
        
		if (questsGet.error != null) {
			Debug.LogWarning("GetQuests Error: " + questsGet.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(questsGet.text);
            
			if (ServerHelper.ValidateReturnParam(ht,
				GetQuestsHashRaw(ht), "GetQuests", getURL, false)) {
				var htList = ServerHelper.GetOrderedHashtableArray(ht);
				QuestDatabase.Read(htList);

				if (updateUI) {
					UIRedeemShop.UpdateRedeemPanel();
				}
            }
        }
    }

	/// <summary>
	/// Twelve keys spanning quest, reward and quest-item columns, in the order the checksum input
	/// expects.
	/// </summary>
	string GetQuestsHashRaw(Hashtable ht) {
		return ServerHelper.GetOrderedChecksumRawWithKeys(ht, 
			"quests_id",
			"is_endless",
			"chance", "monsters_id", "quest_items_amount", 
			"reward_shop_items_id", "reward_target_id", "reward_amount",
			"quest_items_id", "quest_items_name", "quest_items_texture", 
			"owned_quest_items_amount");
	}

	// POST /common/check_id
	// Must be called at last
	public IEnumerator PostCheckId() {
		// Signs only the timestamp and expects the reply to echo that checksum followed by a pipe.
		// A mismatch resets the local game.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		// The time is read once and used for both the checksum and AppendParam. Reading nowStr
		// twice could cross a second boundary and give mismatched values.
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(time);
		string postURL = ServerURLs.postCheckIDURL + MyInfo.myIDURL + 
			ServerHelper.AppendParam(time, checksum);
		
		if (debugMode)
			Debug.Log(postURL);
		
		WWW checkIDPost = new WWW(postURL);
		yield return checkIDPost;
		
		if (checkIDPost.error != null) {
			Debug.LogWarning("PostCheckID Error: " + checkIDPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(checkIDPost.text);
			
			// The echoed checksum plus a pipe is the expected input for replies with no signed
			// fields. Most POST calls below use the same form.
			if (!ServerHelper.ValidateReturnParam(ht, checksum+"|", 
				"PostCheckID", postURL, false)) {
				// Reset game locally
				GameManager.instance.ResetGame();
			}
		}
	}

	// POST /login
	public IEnumerator PostLogin() {
		// Sent when the app resumes. The reply is only validated.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
        string postURL = ServerURLs.postLoginURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(postURL);

		WWW loginPost = new WWW(postURL);
		yield return loginPost;
		
		if (loginPost.error != null) {
			Debug.LogWarning("PostLogin Error: " + loginPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(loginPost.text);

			// Validated with no expected checksum input.
			ServerHelper.ValidateReturnParam(ht, 
				"PostLogin", postURL);
        }
    }

	// POST /logout
	// Calling this function from OnApplicationPause()
    public void PostLogout() {
		// Runs synchronously because it is called from the pause and quit callbacks.
		if (MyInfo.myID <= 0) {
			return;
		}

		// In SERVER_MODE, ForceInternet is called first when NetworkManager exists. The request is
		// then sent only if NetworkManager reports a connection.
		if (ServerSettings.SERVER_MODE && NetworkManager.instance != null) {
			NetworkManager.instance.ForceInternet();
		}

		if (!NetworkManager.isConnectedToInternet) {
			return;
		}

		string postURL = ServerURLs.postLogoutURL + MyInfo.myIDURL + nowStrURL;

		if (debugMode)
			Debug.Log(postURL);

		WWW logoutPost = new WWW(postURL);

		// isDone is polled in a loop. The method returns without reading a reply after 5000 checks
		// or once the five-second deadline passes, whichever comes first.
		float waitTimeOut = Time.unscaledTime + 5f; //Time out of 5 sec
		int count = 0; //idle count
		while (!logoutPost.isDone) {
			if (Time.unscaledTime > waitTimeOut || count > 5000)
				return;
			count++;
		}
		
		if (logoutPost.error != null) {
			Debug.LogWarning("PostLogout Error: " + logoutPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(logoutPost.text);
			
			ServerHelper.ValidateReturnParam(ht, 
				"PostLogout", postURL);
        }
    }

	// POST /player/device
	public IEnumerator PostDevice(string registerID) {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		int deviceType = 1; //Android
		string postURL = ServerURLs.postDeviceURL + MyInfo.myIDURL + "&device_type=" + deviceType + "&register_id=" + registerID + nowStrURL;

		if (debugMode)
			Debug.Log(postURL);

		WWW devicePost = new WWW(postURL);
		yield return devicePost;
		
		if (devicePost.error != null) {
			Debug.LogWarning("PostDevice Error: " + devicePost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(devicePost.text);
			
			ServerHelper.ValidateReturnParam(ht, "PostDevice", postURL);
        }
    }

	// POST /player
	// Sent only if failed to validate()
	public IEnumerator PostPlayer() {
		// Creates the player when no id exists and otherwise overwrites the server's record. The
		// branch decides both the URL fields and the checksum input.
		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		int coins = CoinsGemsManager.GetCoins();
		int gems = CoinsGemsManager.GetGems();

		string checksumRaw = string.Empty;
		string postURL = ServerURLs.postPlayerURL;
		if (MyInfo.myID <= 0) {
			// Starting with string.Empty makes + concatenate the numbers instead of adding them.
			// Example: 100 coins, 5 gems and version 1.0 give 10051.0, followed by the device id
			// and then the signature hash.
			checksumRaw = string.Empty + coins + gems 
				+ TrackedBundleVersion.Current.version
				+ SystemInfo.deviceUniqueIdentifier;

			// Name and version are escaped. The device id and channel are appended as they are.
			postURL += "name=" + WWW.EscapeURL(MyInfo.myName) + "&coins=" + coins + "&gems=" + gems + "&version=" + WWW.EscapeURL(TrackedBundleVersion.Current.version) + "&udid=" + SystemInfo.deviceUniqueIdentifier + "&channel=" + ServerHelper.myChannel;
			checksumRaw += SignatureVerify.GetSignatureHash();
			postURL += "&signature=" + SignatureVerify.GetSignatureHash();
		} else {
			// An existing player signs coins, gems and highscore only. Name and version are sent
			// but not signed.
			checksumRaw = string.Empty + coins + gems + MyInfo.highscore;
			postURL += MyInfo.myIDURL + "&name=" + WWW.EscapeURL(MyInfo.myName) + 
				 "&coins=" + coins + "&gems=" + gems + "&version=" + WWW.EscapeURL(TrackedBundleVersion.Current.version)
				 + "&epic_highscore=" + MyInfo.highscore;
		}

		string time = nowStr;
		// The time string goes last before hashing, as in the other signed calls.
		string checksum = ServerHelper.GetChecksumWithID(checksumRaw + time);
		postURL += ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

        WWW playerPost = new WWW(postURL);
		yield return playerPost;
        
		if (playerPost.error != null) {
			Debug.LogWarning("PostPlayer Error: " + playerPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(playerPost.text);
			
			// The reply must echo the request checksum and, after a pipe, the checksum input of
			// its id field.
			if (ServerHelper.ValidateReturnParam(ht,
				checksum + "|" + ServerHelper.GetChecksumRaw(ht, "id"),
				"PostPlayer", postURL, false)) {
				// Set current player id
				if (MyInfo.myID <= 0) {
					// A registration reply without an id leaves myID at 0, so the id-gated calls
					// keep returning early.
					if (!ht.ContainsKey("id")) {
						Debug.LogWarning("PostPlayer: no id return");
						StartCoroutine(PostError(5, "PostPlayer: no id return"));
					} else {
						// From here the id-gated calls proceed, since they check MyInfo.myID.
						MyInfo.myID = CSVHelper.GetInt(string.Empty + ht["id"], 0);

						if (ht.ContainsKey("is_hack")) {
							isHack = string.Empty + ht["is_hack"] == "1";
						}
					}
				}
			}
		}
	}

	// POST /cards
	public IEnumerator PostAllCards(bool isRegister = true) {
		// Uploads every card: the deck slots first, then the library, as parallel query arrays.
		// The checksum input mirrors the URL values in the same order. A register upload sends
		// only base ids, while a full upload adds the level and three attribute slots per card.
		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		// The register flag leads the checksum input, so the same cards give different checksums
		// in the two modes.
		string checksumRaw = isRegister ? "1" : "0";
		string postURL = ServerURLs.postAllCardsURL + MyInfo.myIDURL 
			+ "&register=" + (isRegister ? "1" : "0");
		
		// Deck
		for (int i = 0, imax = 3; i < imax; i++) {
			CardGameItem gi = CardDeck.GetItem(i);
			// Empty deck slots are skipped without a placeholder.
			if (gi == null) {
				continue;
			}
			
			checksumRaw += string.Empty + gi.baseItemID;
			postURL += "&cards_id[]=" + gi.baseItemID;
			
			// Non-register added attribute string
			if (!isRegister) {
				checksumRaw += string.Empty + gi.level;
				postURL += "&level[]=" + gi.level;

				string temp;

				// A missing attribute still adds empty entries, so the attribute arrays stay
				// aligned with cards_id, but it adds nothing to the checksum input. Example: type
				// 2 at level 3 appends 23.
				if (gi.attributes[0] != null) {
					temp = checksumRaw;
					checksumRaw = temp + string.Empty + ((int) gi.attributes[0].type) + gi.attributes[0].level;
		            temp = postURL;
					postURL = temp + "&attr_id_1[]=" + ((int) gi.attributes[0].type) + "&attr_level_1[]=" + gi.attributes[0].level;
				} else {
					postURL += "&attr_id_1[]=&attr_level_1[]=";
				}
				
				if (gi.attributes[1] != null) {
					temp = checksumRaw;
					checksumRaw = temp + string.Empty + ((int) gi.attributes[1].type) + gi.attributes[1].level;
					temp = postURL;
					postURL = temp + "&attr_id_2[]=" + ((int) gi.attributes[1].type) + "&attr_level_2[]=" + gi.attributes[1].level;
				} else {
					postURL += "&attr_id_2[]=&attr_level_2[]=";
				}
				
				if (gi.attributes[2] != null) {
					temp = checksumRaw;
					checksumRaw = temp + string.Empty + ((int) gi.attributes[2].type) + gi.attributes[2].level;
					temp = postURL;
					postURL = temp + "&attr_id_3[]=" + ((int) gi.attributes[2].type) + "&attr_level_3[]=" + gi.attributes[2].level;
				} else {
					postURL += "&attr_id_3[]=&attr_level_3[]=";
				}
			}
		}
		
		// Library
		for (int i = 0, imax = CardLibrary.slotsTotal; i < imax; i++) {
			CardGameItem gi = CardLibrary.GetItem(i);
			// Library reading stops at the first empty slot, so cards after a gap are not sent.
			if (gi == null) {
				break;
			}
			
			checksumRaw +=  string.Empty + gi.baseItemID;
			postURL += "&cards_id[]=" + gi.baseItemID;
			
			// Non-register added attribute string
			if (!isRegister) {
				checksumRaw +=  string.Empty + gi.level;
				postURL += "&level[]=" + gi.level;

				string temp;

				if (gi.attributes[0] != null) {
					temp = checksumRaw;
					checksumRaw = temp + string.Empty + ((int) gi.attributes[0].type) + gi.attributes[0].level;
					temp = postURL;
					postURL = temp + "&attr_id_1[]=" + ((int) gi.attributes[0].type) + "&attr_level_1[]=" + gi.attributes[0].level;
				} else {
					postURL += "&attr_id_1[]=&attr_level_1[]=";
				}
				
				if (gi.attributes[1] != null) {
					temp = checksumRaw;
					checksumRaw = temp + string.Empty + ((int) gi.attributes[1].type) + gi.attributes[1].level;
					temp = postURL;
					postURL = temp + "&attr_id_2[]=" + ((int) gi.attributes[1].type) + "&attr_level_2[]=" + gi.attributes[1].level;
				} else {
					postURL += "&attr_id_2[]=&attr_level_2[]=";
				}
				
				if (gi.attributes[2] != null) {
					temp = checksumRaw;
					checksumRaw = temp + string.Empty + ((int) gi.attributes[2].type) + gi.attributes[2].level;
					temp = postURL;
					postURL = temp + "&attr_id_3[]=" + ((int) gi.attributes[2].type) + "&attr_level_3[]=" + gi.attributes[2].level;
				} else {
					postURL += "&attr_id_3[]=&attr_level_3[]=";
				}
			}
		}
		
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(checksumRaw + time);
		postURL += ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW allCardsPost = new WWW(postURL);
		yield return allCardsPost;
        
		if (allCardsPost.error != null) {
			Debug.LogWarning("PostAllCards Error: " + allCardsPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(allCardsPost.text);
			
			// A rejected card upload resets the local game. The clothing and character uploads
			// only validate.
			if (!ServerHelper.ValidateReturnParam(ht, checksum+"|", 
				"PostAllCards", postURL)) {
				// Reset game locally
				GameManager.instance.ResetGame();
			}
		}
	}

	// POST /clothings
	public IEnumerator PostAllClothings(bool isRegister = true) {
		// Sends the register flag and the id of every owned clothing item. The ids are
		// concatenated without separators. Example: register with ids 3 and 12 signs 1312 plus
		// time.
		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string checksumRaw = isRegister ? "1" : "0";
		string postURL = ServerURLs.postAllClothingsURL + MyInfo.myIDURL 
			+ "&register=" + (isRegister ? "1" : "0");
		
		foreach (ClothingItem ci in ClothingDatabase.ownedItems) {
			checksumRaw += ci.id;
			postURL += "&clothings_id[]=" + ci.id;
		}
		
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(checksumRaw + time);
		postURL += ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW allClothesPost = new WWW(postURL);
		yield return allClothesPost;
        
		if (allClothesPost.error != null) {
			Debug.LogWarning("PostAllClothings Error: " + allClothesPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(allClothesPost.text);
			
			ServerHelper.ValidateReturnParam(ht, checksum+"|", 
				"PostAllClothings", postURL);
        }
    }

	// POST /characters
	public IEnumerator PostAllCharacters() {
		// Each owned character adds id, level, exp and the four powerups to the checksum input and
		// to parallel URL arrays. Example: id 1, level 2, exp 30 and powerups 0, 1, 0, 0 add
		// 12300100.
		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string checksumRaw = string.Empty;
		string postURL = ServerURLs.postAllCharactersURL + MyInfo.myIDURL;

		foreach (Character c in CharacterDatabase.ownedCharacters) {
			checksumRaw += string.Empty + c.id + c.level + c.exp + c.powerupHP + c.powerupMP
					+ c.powerupCandy + c.powerupMilk;
			postURL += "&characters_id[]=" + c.id + "&level[]=" + c.level + "&exp[]=" + c.exp
					+ "&powerup_hp[]=" + c.powerupHP + "&powerup_mp[]=" + c.powerupMP
					+ "&powerup_candy[]=" + c.powerupCandy + "&powerup_milk[]=" + c.powerupMilk;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(checksumRaw + time);
		postURL += ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW allCharactersPost = new WWW(postURL);
		yield return allCharactersPost;
        
		if (allCharactersPost.error != null) {
			Debug.LogWarning("PostAllCharacters Error: " + allCharactersPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(allCharactersPost.text);
			
			ServerHelper.ValidateReturnParam(ht, checksum+"|", 
				"PostAllCharacters", postURL);
        }
    }

	// POST /name
	public IEnumerator PostName() {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string time = nowStr;
		
		// Signs the name plus time. The URL carries the escaped name while the checksum uses the
		// raw one.
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + MyInfo.myName + time);
		string postURL = ServerURLs.postNameURL + MyInfo.myIDURL + "&name=" + WWW.EscapeURL(MyInfo.myName)
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW namePost = new WWW(postURL);
		yield return namePost;
        
		if (namePost.error != null) {
			Debug.LogWarning("PostName Error: " + namePost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(namePost.text);

			ServerHelper.ValidateReturnParam(ht, checksum+"|", 
				"PostName", postURL, false);
        }
    }

	// POST /player/stamina
	public IEnumerator PostSpendStamina(Action<bool> result) {
		// Spends stamina on the server and stores the returned value and update time. result is
		// not called at all for unregistered or offline players.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(time);
		string postURL = ServerURLs.postSpendStaminaURL + MyInfo.myIDURL + 
			ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW staminaPost = new WWW(postURL);
		yield return staminaPost;
	
		if (staminaPost.error != null) {
			Debug.LogWarning("PostSpendStamina Error: " + staminaPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(staminaPost.text);
			
			// The expected input joins the echoed checksum with the stamina and date fields, so
			// the returned values are covered by the check.
			if (!ServerHelper.ValidateReturnParam(ht, 
				checksum + "|" + ServerHelper.GetChecksumRaw(ht, 
				"stamina", "date_updated"),
				"PostSpendStamina", postURL)) {
				result(false);
			} else {
				// A validated reply lacking either field reports the problem and fails without
				// changing local stamina.
				if (!ht.ContainsKey("stamina") || !ht.ContainsKey("date_updated")) {					
					Debug.LogWarning("PostSpendStamina: no stamina returned");
					StartCoroutine(PostError(5, "PostSpendStamina: no stamina returned"));
					result(false);
					yield break;
				}
				
				StaminaManager.SetStamina(CSVHelper.GetInt(string.Empty + ht["stamina"], 0),
					CSVHelper.GetDatTime(string.Empty + ht["date_updated"], default(DateTime)));
				result(true);
			}
        }
	}

	// POST /stages/complete
	public IEnumerator PostStageComplete() {
		// Reports the finished stage. UIEnding.isObtainedReturnStageComplete is raised once the
		// outcome is known, whether online or offline.
		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			// For offline stage complete handle
			UIEnding.isObtainedReturnStageComplete = true;
			// The result is recorded in StageManager, and the ending screen is released without a
			// server reply.
			StageManager.RecordLocalStageComplete();
			yield break;
		}

		var s = StageManager.currentStage;
		string completedMissionsStr = s.isMissionCompleted ? "1" : "0";
		string passedStr = s.isPassedThisGameRound ? "1" : "0";
		string canRewardStr = s.canReward ? "1" : "0";
		// The checksum covers character, stage, coins, gems, passed and can_reward in that order.
		// The completed_missions flag and the star count are sent but not signed.
		string checksumRaw = string.Empty + CharacterManager.activeCharacterId
			+ StageManager.currentStage.serverId
			+ MainCharacter.ss.coins + MainCharacter.ss.gems 
			+ passedStr + canRewardStr;

		string postURL = ServerURLs.postStageCompleteURL + MyInfo.myIDURL 
			+ "&characters_id=" + CharacterManager.activeCharacterId 
			+ "&stages_id=" + StageManager.currentStage.serverId
			+ "&coins=" + MainCharacter.ss.coins + "&gems=" + MainCharacter.ss.gems 
	    	+ "&completed_missions=" + completedMissionsStr 
	    	+ "&stars=" + StageManager.currentStage.starCount
	    	+ "&passed=" + passedStr + "&can_reward=" + canRewardStr;

		// The highscore is sent and signed only when this round's score equals the stored
		// highscore.
		if (MainCharacter.ss.score == MyInfo.highscore) {
			checksumRaw += MyInfo.highscore;
			postURL += "&epic_highscore=" + MyInfo.highscore;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(checksumRaw + time);
		postURL += ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW stageCompletePost = new WWW(postURL);
		yield return stageCompletePost;
	
		if (stageCompletePost.error != null) {
			Debug.LogWarning("PostStageComplete Error: " + stageCompletePost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(stageCompletePost.text);
			
			if (ServerHelper.ValidateReturnParam(ht,
				PostStageCompleteReturnHashRaw(ht, checksum), "PostStageComplete", postURL, false)) {			
				// Reward details are kept only in SERVER_MODE, where the checksum input also
				// covers them.
				if (ServerSettings.SERVER_MODE) {
					UIEnding.serverReturnStageComplete = new ServerStageComplete(ht);
				}
				UIEnding.isObtainedReturnStageComplete = true;
            }
        }
    }

	/// <summary>
	/// In SERVER_MODE the expected input also covers coins, gems, exp and the reward fields.
	/// Otherwise it is only the echoed checksum.
	/// </summary>
	string PostStageCompleteReturnHashRaw(Hashtable ht, string checksum) {
		if (ServerSettings.SERVER_MODE) {
			return checksum + "|" + 
				ServerHelper.GetChecksumRaw(ht, 
				"coins", "gems", "exp", "reward_shop_items_id", "reward_amount", "reward_id");
		} else {
			return checksum + "|";
		}
	}

	// POST /stages/complete2
	public IEnumerator PostLocalStageComplete() {
		// Uploads the stored offline completions in one request.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string checksumRaw = string.Empty;
		string postURL = ServerURLs.postLocalStageCompleteURL + MyInfo.myIDURL;

		foreach (string s in StageManager.localStageCompleteStrArray) {
			// Records that fail CheckDataValid are skipped and add nothing to the URL or the
			// checksum input.
			if (!LocalStageComplete.CheckDataValid(s)) {
				continue;
			}

			LocalStageComplete lsc = new LocalStageComplete(s);
			checksumRaw += lsc.checksumRaw;
			postURL += lsc.url;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(checksumRaw + time);
		postURL += ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW localStageCompletePost = new WWW(postURL);
		yield return localStageCompletePost;
	
		if (localStageCompletePost.error != null) {
			Debug.LogWarning("PostLocalStageComplete Error: " + localStageCompletePost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(localStageCompletePost.text);
			
			if (ServerHelper.ValidateReturnParam(ht, checksum+"|", "PostLocalStageComplete", postURL, false)) {
				// The local store is cleared only after the reply validates, so a failed upload
				// keeps the records for the next try.
				StageManager.ClearLocalStageComplete();
			}
        }
    }

	// POST /characters/powerups
	public static void StartPostCharacterPowerUp() {
		// The only starter in this class that tolerates a missing instance. It returns without
		// doing anything.
		if (instance == null)
			return;
		instance.StartCoroutine(instance.PostCharacterPowerUp());
	}

	private IEnumerator PostCharacterPowerUp() {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string time = nowStr;
		// Checksum order is id, HP, MP, candy, milk, then time, matching the order of the URL
		// parameters.
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + CharacterManager.activeCharacterId + 
		    CharacterManager.activeCharacterPowerupHP + CharacterManager.activeCharacterPowerupMP + 
		    CharacterManager.activeCharacterPowerupCandy + CharacterManager.activeCharacterPowerupMilk + time);
		string postURL = ServerURLs.postCharacterPowerUpsURL + MyInfo.myIDURL 
			+ "&characters_id=" + CharacterManager.activeCharacterId 
			+ "&powerup_hp=" + CharacterManager.activeCharacterPowerupHP
			+ "&powerup_mp=" + CharacterManager.activeCharacterPowerupMP
		    + "&powerup_candy=" + CharacterManager.activeCharacterPowerupCandy
		    + "&powerup_milk=" + CharacterManager.activeCharacterPowerupMilk
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW playerPowerUpPost = new WWW(postURL);
		yield return playerPowerUpPost;
        
		if (playerPowerUpPost.error != null) {
			Debug.LogWarning("PostCharacterPowerUp Error: " + playerPowerUpPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(playerPowerUpPost.text);
			
			ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostCharacterPowerUp", postURL, false);
        }
    }

	// POST /clothings/weared
	public static void StartPostWearedClothings(int[] wearedClothingItemIDs) {
		// Launches the worn-clothing upload on the singleton.
		instance.StartCoroutine(instance.PostWearedClothings(wearedClothingItemIDs));
	}

	public IEnumerator PostWearedClothings(int[] wearedClothingItemIDs) {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string checksumRaw = string.Empty;
		string postURL = ServerURLs.postWearedClothingsURL + MyInfo.myIDURL;

		// One entry per slot. A negative id marks an empty slot and becomes an empty value and no
		// checksum text. Example: ids 5, -1 and 7 send 5, empty and 7 and sign 57.
		foreach (int wearedClothingItemID in wearedClothingItemIDs) {
			checksumRaw += 
				wearedClothingItemID < 0 ? string.Empty : wearedClothingItemID.ToString();
			postURL += "&clothings_id[]=" + 
				(wearedClothingItemID < 0 ? string.Empty : wearedClothingItemID.ToString());
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(checksumRaw + time);
		postURL += ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW wearedClothingsPost = new WWW(postURL);
		yield return wearedClothingsPost;
				
		if (wearedClothingsPost.error != null) {
			Debug.LogWarning("PostWearedClothes Error: " + wearedClothingsPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(wearedClothingsPost.text);
			
			ServerHelper.ValidateReturnParam(ht, 
				checksum + "|", "PostWearedClothes", postURL, false);
		}
	}

	// POST /characters/active
	public IEnumerator PostActiveCharacter() {
		// Sends the active character id. The reply only echoes the checksum.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + CharacterManager.activeCharacterId + time);
		string postURL = ServerURLs.postActiveCharacterURL + MyInfo.myIDURL + "&active=" + CharacterManager.activeCharacterId
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW activeCharacterPost = new WWW(postURL);
		yield return activeCharacterPost;
		
		if (activeCharacterPost.error != null) {
			Debug.LogWarning("PostActiveCharacter Error: " + activeCharacterPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(activeCharacterPost.text);
			
			ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostActiveCharacter", postURL, false);
		}
	}

	// POST /pets/active
	public IEnumerator PostActivePet() {
		// Has no id guard. The pet index, not a pet id, is sent as active.
		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + PetDatabase.currentPetIndex + time);
		string postURL = ServerURLs.postActivePetURL + MyInfo.myIDURL + "&active=" + PetDatabase.currentPetIndex
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW activePetPost = new WWW(postURL);
		yield return activePetPost;
		
		if (activePetPost.error != null) {
			Debug.LogWarning("PostActivePet Error: " + activePetPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(activePetPost.text);
			
			ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostActivePet", postURL, false);
		}
	}

	// POST /player/usage
	public IEnumerator PostUsage(int usageId, ShopItemType shopItemType, int amount, int targetId, 
		string targetName, Action<bool> result = null, bool askSyncOnError = true) {
		// Records consuming an item. result is true when unregistered or offline, and false on a
		// transport or validation failure.
		if (MyInfo.myID <= 0) {
			if (result != null) {
				result(true);
			}
			yield break;
		}
		
		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			if (result != null) {
				result(true);
			}
			yield break;
		}

		string time = nowStr;
		// targetId is included only when positive and targetName only when non-empty. An empty
		// name adds no characters to the checksum input, so the two sides stay consistent.
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + usageId + ((int) shopItemType) + amount +
			(targetId > 0 ? targetId.ToString() : string.Empty) + targetName + time);
		string postURL = ServerURLs.postUsageURL + MyInfo.myIDURL + "&usages_id=" + usageId + "&shop_items_id=" + ((int) shopItemType) +
			"&amount=" + amount + 
				(targetId > 0 ? "&target_id=" + targetId : string.Empty) + 
				(targetName != string.Empty ? "&target_name=" + targetName : string.Empty)
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW usagePost = new WWW(postURL);
		yield return usagePost;

		if (usagePost.error != null) {
			Debug.LogWarning("PostUsage Error: " + usagePost.error);
			if (result != null) {
				result(false);
			}
		} else {
			Hashtable ht = ServerHelper.GetHashtable(usagePost.text);
			
			// askSyncOnError is passed straight to the validator.
			if (ServerHelper.ValidateReturnParam(ht, checksum + "|",
				"PostUsage", postURL, askSyncOnError)) {
				if (result != null) {
					result(true);
				}
			} else {
				if (result != null) {
					result(false);
				}
			}
		}
    }

	// POST /characters/reset
	public IEnumerator PostResetCharacterPowerups(Action<bool> result) {
		yield return StartCoroutine(EnsureInternet());
		// Offline counts as success. Online, result is the validation outcome, or false on a
		// transport error. There is no id guard.
		if (NetworkManager.isOffline) {
			result(true);
			yield break;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + CharacterManager.activeCharacterId + time);
		string postURL = ServerURLs.postResetCharacterPowerupsURL + MyInfo.myIDURL + "&characters_id=" + CharacterManager.activeCharacterId
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW resetCharacterPowerupsPost = new WWW(postURL);
		yield return resetCharacterPowerupsPost;

		if (resetCharacterPowerupsPost.error != null) {
			Debug.LogWarning("PostResetCharacterPowerups Error: " + resetCharacterPowerupsPost.error);
			result(false);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(resetCharacterPowerupsPost.text);

			result(ServerHelper.ValidateReturnParam(ht, checksum + "|",
				"PostResetCharacterPowerups", postURL));
		}
	}

	// POST /cards/deck
	public static void StartPostDeckCard(int slotIndex) {
		// Launches the deck-slot upload on the singleton.
		instance.StartCoroutine(instance.PostDeckCard(slotIndex));
	}

	private IEnumerator PostDeckCard(int slotIndex) {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		// The deck has slots 0 to 2. Any other index ends the call after the connectivity wait.
		if (slotIndex < 0 || slotIndex >= 3) {
			yield break;
		}
		string cardServerString = CardDeck.GetItem(slotIndex).serverString;

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + slotIndex + cardServerString + time);
		string postURL = ServerURLs.postDeckCardURL + MyInfo.myIDURL + "&card_index=" + slotIndex
				+ "&card=" + WWW.EscapeURL(cardServerString)
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW deckCardPost = new WWW(postURL);
		yield return deckCardPost;
		
		if (deckCardPost.error != null) {
			Debug.LogWarning("PostDeckCard Error: " + deckCardPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(deckCardPost.text);
			ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostDeckCard", postURL);
		}
	}

	// POST /cards/remove
	public IEnumerator PostRemoveCards(List<string> cardServerStrs, 
		bool isSell = true, bool isDeckCard = false) {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		// Generate checksum
		string checksumRaw = string.Empty;
		string postURL = ServerURLs.postRemoveCardsURL + MyInfo.myIDURL;

		// Card strings are concatenated into the checksum input and escaped in the URL.
		foreach (string cardServerStr in cardServerStrs) {
			checksumRaw += cardServerStr;
			postURL += "&card[]=" + WWW.EscapeURL(cardServerStr);
		}

		// The sell and deck flags follow the cards in the checksum input. Example: cards A and B,
		// sold, not from the deck, sign AB10 plus time.
		postURL += "&is_sell=" + (isSell ? "1" : "0") 
			+ "&is_deck_card=" + (isDeckCard ? "1" : "0");

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(checksumRaw 
			+ (isSell ? "1" : "0") + (isDeckCard ? "1" : "0") + time);
		postURL += ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW removeCardsPost = new WWW(postURL);
		yield return removeCardsPost;

		if (removeCardsPost.error != null) {
			Debug.LogWarning("PostRemoveCards Error: " + removeCardsPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(removeCardsPost.text);
			ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostRemoveCards", postURL);
		}
	}

	// POST /cards/upgrade
	public IEnumerator PostCardUpgrade(string cardFromStr, ShopItemType shopType, int deckIndex,
		Action<string[]> result) {
		// Lets the server decide the upgrade. result receives the outcome and the resulting card
		// as a two-element array, and is not called on any failure.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(
			cardFromStr + ((int) shopType) + deckIndex + time);
		string postURL = ServerURLs.postCardUpgradeURL + MyInfo.myIDURL 
			+ "&card_from=" + WWW.EscapeURL(cardFromStr) + "&shop_items_id=" + ((int) shopType) + "&deck_index=" + deckIndex
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW cardUpgradePost = new WWW(postURL);
		yield return cardUpgradePost;

		if (cardUpgradePost.error != null) {
			Debug.LogWarning("PostCardUpgrade Error: " + cardUpgradePost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(cardUpgradePost.text);
			
			if (ServerHelper.ValidateReturnParam(ht, PostCardUpdateReturnHashRaw(ht, checksum),
				"PostCardUpgrade", postURL)) {
				// A missing field becomes an empty string here, because of the string.Empty
				// concatenation.
				result(new string[] {string.Empty + ht["result"], string.Empty + ht["card_to"]});
			}
		}
	}

	/// <summary>
	/// Variant where the client already knows the resulting card. It sends and signs card_to after
	/// the source card, and returns nothing.
	/// </summary>
	public IEnumerator PostCardUpgrade(string cardFromStr, string cardToStr, ShopItemType shopType, int deckIndex) {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(
			cardFromStr + cardToStr + ((int) shopType) + deckIndex + time);
		string postURL = ServerURLs.postCardUpgradeURL + MyInfo.myIDURL 
			+ "&card_from=" + WWW.EscapeURL(cardFromStr) + "&card_to=" + WWW.EscapeURL(cardToStr)
				+ "&shop_items_id=" + ((int) shopType) + "&deck_index=" + deckIndex
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW cardUpgradePost = new WWW(postURL);
		yield return cardUpgradePost;

		if (cardUpgradePost.error != null) {
			Debug.LogWarning("PostCardUpgrade Error: " + cardUpgradePost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(cardUpgradePost.text);

			ServerHelper.ValidateReturnParam(ht, PostCardUpdateReturnHashRaw(ht, checksum),
				"PostCardUpgrade", postURL);
		}
	}

	/// <summary>
	/// In SERVER_MODE the result and card_to fields are covered too. Otherwise the input is only
	/// the echoed checksum.
	/// </summary>
	string PostCardUpdateReturnHashRaw(Hashtable ht, string checksum) {
		if (ServerSettings.SERVER_MODE) {
			return checksum + "|" + ServerHelper.GetChecksumRaw(ht, 
				"result", "card_to");
		} else {
			return checksum + "|";
		}
	}

	// POST /pets/levelup
	public IEnumerator PostPetLevelUp(int petIndex, Cost cost) {
		// Signs the pet index, the cost type and the amount in that order.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + petIndex + ((int) cost.type) + cost.amount + time);
		string postURL = ServerURLs.postPetLevelUpURL + MyInfo.myIDURL + "&index=" + petIndex
				+ "&shop_items_id=" + ((int) cost.type) + "&amount=" + cost.amount
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW petLevelUpPost = new WWW(postURL);
		yield return petLevelUpPost;

		if (petLevelUpPost.error != null) {
			Debug.LogWarning("PostPetLevelUp Error: " + petLevelUpPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(petLevelUpPost.text);

			ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostPetLevelUp", postURL, false);
		}
	}

	// POST /tickets/use
	public IEnumerator PostUseTicket(string world) {
		// Signs the raw world name. The URL carries it escaped.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + world + time);
		string postURL = ServerURLs.postUseTicketURL + MyInfo.myIDURL + "&world=" + WWW.EscapeURL(world)
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW useTicketPost = new WWW(postURL);
		yield return useTicketPost;
		
		if (useTicketPost.error != null) {
			Debug.LogWarning("PostUseTicket Error: " + useTicketPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(useTicketPost.text);
			
			ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostUseTicket", postURL);
		}
	}

	// POST /treasures/obtain
	public static void StartPostObtainTreasure(TreasureType type) {
		// Launches the treasure upload on the singleton.
		instance.StartCoroutine(instance.PostObtainTreasure(type));
	}

	/// <summary>
	/// Signs the numeric treasure type plus time.
	/// </summary>
	private IEnumerator PostObtainTreasure(TreasureType type) {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + (int) type + time);
		string postURL = ServerURLs.postObtainTreasureURL + MyInfo.myIDURL + "&type=" + ((int) type)
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW obtainTreasurePost = new WWW(postURL);
		yield return obtainTreasurePost;
		
		if (obtainTreasurePost.error != null) {
			Debug.LogWarning("PostObtainTreasure Error: " + obtainTreasurePost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(obtainTreasurePost.text);
			
			ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostObtainTreasure", postURL);
        }
    }

	// POST /player/medal/progress
	public static void StartPostMedalProgress(Medal m) {
		// Launches the medal progress upload on the singleton.
		instance.StartCoroutine(instance.PostMedalProgress(m));
	}

	/// <summary>
	/// When offline the progress is recorded by MedalManager instead of being sent.
	/// </summary>
	public IEnumerator PostMedalProgress(Medal m) {
		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			MedalManager.RecordLocalMedalProgress(m);
			yield break;
		}

		string time = nowStr;
		// The count is sent and signed only for medals that record a counter.
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + m.id + ((int) m.currRank) + (m.shouldRecordCounter ? m.counter.ToString() : string.Empty) + time);
		string postURL = ServerURLs.postMedalProgressURL + MyInfo.myIDURL + "&medals_id=" + m.id
				+ "&current_rank=" + ((int) m.currRank) + (m.shouldRecordCounter ? "&count=" + m.counter : string.Empty)
				+ ServerHelper.AppendParam(time, checksum);
		
		if (debugMode)
			Debug.Log(postURL);

		WWW medalProgressPost = new WWW(postURL);
		yield return medalProgressPost;
		
		if (medalProgressPost.error != null) {
			Debug.LogWarning("PostMedalProgress Error: " + medalProgressPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(medalProgressPost.text);
			
			ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostMedalProgress", postURL);
        }
    }

	// POST /player/medal/progress
	public static void StartPostMedalReward(Medal m) {
		// Launches the medal reward upload on the singleton.
		instance.StartCoroutine(instance.PostMedalReward(m));
	}

	public IEnumerator PostMedalReward(Medal m) {
		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			// When offline this records the medal's progress through the same call
			// PostMedalProgress uses.
			MedalManager.RecordLocalMedalProgress(m);
			yield break;
		}
		
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + m.id + time);
		string postURL = ServerURLs.postMedalRewardURL + MyInfo.myIDURL + "&medals_id=" + m.id
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW medalRewardPost = new WWW(postURL);
		yield return medalRewardPost;
		
		if (medalRewardPost.error != null) {
			Debug.LogWarning("PostMedalReward Error: " + medalRewardPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(medalRewardPost.text);
			
			ServerHelper.ValidateReturnParam(ht, PostMedalRewardReturnHashRaw(ht, checksum), "PostMedalReward", postURL);
		}
	}

	/// <summary>
	/// In SERVER_MODE the returned gems are covered too.
	/// </summary>
	string PostMedalRewardReturnHashRaw(Hashtable ht, string checksum) {
		if (ServerSettings.SERVER_MODE) {
			return checksum + "|" + 
				ServerHelper.GetChecksumRaw(ht, "gems");
		} else {
			return checksum + "|";
		}
    }

	// POST /player/medal/progress2
	public IEnumerator PostLocalMedalProgress() {
		// Replays each locally recorded medal using its own checksumRaw and url fragments.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string checksumRaw = string.Empty;
		string postURL = ServerURLs.postLocalMedalProgressURL + MyInfo.myIDURL;

		// Each id is looked up in MedalDatabase, so the upload uses the medal's current state
		// rather than a stored snapshot.
		foreach (int medalId in MedalManager.localMedalProgressIdList) {
			Medal m = MedalDatabase.GetMedal(medalId);
			checksumRaw += m.checksumRaw;
			postURL += m.url;
		}
		
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(checksumRaw + time);
		postURL += ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW localMedalProgressPost = new WWW(postURL);
		yield return localMedalProgressPost;
		
		if (localMedalProgressPost.error != null) {
			Debug.LogWarning("PostLocalMedalProgress Error: " + localMedalProgressPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(localMedalProgressPost.text);
			
			if (ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostLocalMedalProgress", 
				postURL, false)) {
				MedalManager.ClearLocalMedalProgress();
			}
        }
    }

	// POST /player/dailyMission/progress
	public IEnumerator PostDailyMissionProgress(Action<bool> result = null) {
		// Posts the mission currently in progress. result receives whether the server marked it
		// rewarded.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		var dmp = DailyMissionManager.currentDailyMissionProgressing;
		string time = nowStr;
		// Example: mission 7, count 3, completed and not rewarded signs 7310 plus time.
		string checksum = ServerHelper.GetChecksumWithID(string.Empty 
			+ dmp.dailyMission.id + dmp.count + (dmp.completed ? "1" : "0")
			+ (dmp.rewarded ? "1" : "0") + time);
		string postURL = ServerURLs.postDailyMissionProgressURL + MyInfo.myIDURL
			+ "&daily_missions_id=" + dmp.dailyMission.id + "&count=" + dmp.count
			+ "&completed=" + (dmp.completed ? "1" : "0") 
			+ "&rewarded=" + (dmp.rewarded ? "1" : "0")
			+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW dailyMissionProgressPost = new WWW(postURL);
		yield return dailyMissionProgressPost;
		
		if (dailyMissionProgressPost.error != null) {
			Debug.LogWarning("PostDailyMissionProgress Error: " + dailyMissionProgressPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(dailyMissionProgressPost.text);
			
			if (ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostDailyMissionProgress", postURL)) {
				// A refresh flag of 1 re-fetches the player's missions without changing the result
				// passed back.
				if (ht.ContainsKey("refresh") && ht["refresh"].ToString() == "1") {
					//refresh.
					StartCoroutine(GetDailyMissions());
					Debug.LogWarning("Daily mission not available, refreshing now...");
				}
				if (result != null) {
					// True only when the reply carries rewarded equal to 1. result gets false when
					// validation fails.
					result(ht.ContainsKey("rewarded") && 
						ht["rewarded"].ToString() == "1");
				}
			} else {
				if (result != null) {
					result(false);
				}
			}
		}
	}

	// POST /player/quest/progress
	public static void StartPostQuestProgress(Quest quest) {
		// Launches the quest progress upload on the singleton.
		instance.StartCoroutine(instance.PostQuestProgress(quest));
	}

	/// <summary>
	/// Sends the collected quest-item amount. A refresh flag in the reply reloads the quests.
	/// </summary>
	public IEnumerator PostQuestProgress(Quest quest) {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + quest.id + quest.collectedQuestItemsAmount + time);
        string postURL = ServerURLs.postQuestProgressURL + MyInfo.myIDURL + "&quests_id=" + quest.id 
			+ "&amount=" + quest.collectedQuestItemsAmount
			+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW questProgressPost = new WWW(postURL);
		yield return questProgressPost;
		
		if (questProgressPost.error != null) {
			Debug.LogWarning("PostQuestProgress Error: " + questProgressPost.error);
        } else {
			Hashtable ht = ServerHelper.GetHashtable(questProgressPost.text);
			
			if (ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostQuestProgress", postURL)) {
				//refresh only return value
				if (ht.ContainsKey("refresh") && ht["refresh"].ToString() == "1") {
					// The reload runs without updating the redeem UI.
					StartCoroutine(GetQuests());
					Debug.LogWarning("Quest not available already, refreshing now...");
				}
            }
        }
	}

	// POST /player/quest/reward
	public IEnumerator PostQuestReward(Quest quest, Action<bool> result) {
		// Claims a quest reward. result is not called for unregistered or offline players, or on a
		// transport error.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + quest.id + time);
        string postURL = ServerURLs.postQuestRewardURL + MyInfo.myIDURL + 
			"&quests_id=" + quest.id + ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW questRewardPost = new WWW(postURL);
		yield return questRewardPost;
		
		if (questRewardPost.error != null) {
			Debug.LogWarning("PostQuestReward Error: " + questRewardPost.error);
        } else {
			Hashtable ht = ServerHelper.GetHashtable(questRewardPost.text);
			
			if (ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostQuestReward", postURL)) {
				//refresh only return value
				if (ht.ContainsKey("refresh") && ht["refresh"].ToString() == "1") {
					StartCoroutine(GetQuests(true));
					Debug.LogWarning("Quest not available already, refreshing now...");
				}
				// Validation alone decides success. A refresh also reloads quests and updates the
				// redeem panel.
				result(true);
			} else {
				result(false);
			}
        }
	}

	// POST /player/lottery/prize
	public static void StartPostLotteryDraw(int itemID) {
		// Launches the lottery draw upload on the singleton.
		instance.StartCoroutine(instance.PostLotteryDraw(itemID));
	}

	/// <summary>
	/// Signs the lottery item id plus time.
	/// </summary>
	public IEnumerator PostLotteryDraw(int itemID) {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + itemID + time);
		string postURL = ServerURLs.postLotteryDrawURL + MyInfo.myIDURL + "&lotteries_id=" + itemID
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW lotteryDrawPost = new WWW(postURL);
		yield return lotteryDrawPost;
		
		if (lotteryDrawPost.error != null) {
			Debug.LogWarning("PostLotteryDraw Error: " + lotteryDrawPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(lotteryDrawPost.text);
			
			ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostLotteryDraw", postURL);
        }
    }

	// POST /player/loginGift/iap_total
	public static void StartPostLoginGiftIAPTotal() {
		// Launches the purchase-total upload on the singleton.
		instance.StartCoroutine(instance.PostLoginGiftIAPTotal());
	}

	/// <summary>
	/// Sends LoginGiftDatabase.iapTotal signed with the time.
	/// </summary>
	private IEnumerator PostLoginGiftIAPTotal() {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty
			+ LoginGiftDatabase.iapTotal + time);
		string postURL = ServerURLs.postLoginGiftIAPTotalURL + MyInfo.myIDURL + "&iap_total=" 
			+ LoginGiftDatabase.iapTotal + ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW loginGiftIAPTotalPost = new WWW(postURL);
		yield return loginGiftIAPTotalPost;
		
		if (loginGiftIAPTotalPost.error != null) {
			Debug.LogWarning("PostLoginGiftIAPTotal Error: " + loginGiftIAPTotalPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(loginGiftIAPTotalPost.text);
			
			ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostLoginGiftIAPTotal", postURL);
        }
    }

	// POST /player/loginGift/reward
    public IEnumerator PostLoginGiftReward(int itemId, Action<bool> result) {
		// result is false when unregistered, offline or rejected. A transport error only logs and
		// does not call result.
		if (MyInfo.myID <= 0) {
			result(false);
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			result(false);
			yield break;
		}
        
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + itemId + time);
		string postURL = ServerURLs.postLoginGiftRewardURL + MyInfo.myIDURL + "&login_gifts_id=" + itemId
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW loginGiftRewardPost = new WWW(postURL);
		yield return loginGiftRewardPost;
        
		if (loginGiftRewardPost.error != null) {
			Debug.LogWarning("PostLoginGiftReward Error: " + loginGiftRewardPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(loginGiftRewardPost.text);
			
			if (ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostLoginGiftReward", postURL)) {
				result(true);
			} else {
				result(false);
			}
        }
    }

	// POST /player/facebook
	public IEnumerator PostFacebook() {
		// Links the social id and name to the player.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(
			string.Empty + MyInfo.myFBID + MyInfo.myName + time);
		string postURL = ServerURLs.postFacebookURL + MyInfo.myIDURL + 
			"&facebook_id=" + MyInfo.myFBID + "&name=" + WWW.EscapeURL(MyInfo.myName)
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW facebookPost = new WWW(postURL);
		yield return facebookPost;
		
		if (facebookPost.error != null) {
			Debug.LogWarning("PostFacebook Error: " + facebookPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(facebookPost.text);
			
			// An absent id concatenates as nothing, so the expected input becomes the checksum
			// followed by two pipes.
			ServerHelper.ValidateReturnParam(ht,
				checksum + "|" + ht["id"] + "|", "PostFacebook", postURL);
        }
    }

	// POST /player/facebookFriend
	public IEnumerator PostFacebookFriend(string fbID, Action<int> result) {
		// Resolves a social id to a server player id through result.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + fbID + time);
		string postURL = ServerURLs.postFacebookFriendURL + MyInfo.myIDURL + "&facebook_id=" + fbID
			+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW facebookFriendPost = new WWW(postURL);
		yield return facebookFriendPost;
		
		if (facebookFriendPost.error != null) {
			Debug.LogWarning("PostFacebookFriend Error: " + facebookFriendPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(facebookFriendPost.text);
			
			if (ServerHelper.ValidateReturnParam(ht, 
				checksum + "|" + ServerHelper.GetChecksumRaw(ht, "id"),
				"PostFacebook", postURL, false)) {
				// Reached only after validation. int.Parse needs the id to be present and numeric.
				result(int.Parse(ht["id"].ToString()));
			}
        }
    }

	// POST /player/randomFriend
	public IEnumerator PostRandomFriend(int playerID) {
		// Signs the target player id plus time. The reply is validated with no expected checksum
		// input.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + playerID + time);
        string postURL = ServerURLs.postRandomFriendURL + MyInfo.myIDURL + "&friend_players_id=" + playerID
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW randomFriendPost = new WWW(postURL);
		yield return randomFriendPost;
		
		if (randomFriendPost.error != null) {
			Debug.LogWarning("PostRandomFriend Error: " + randomFriendPost.error);
        } else {
			Hashtable ht = ServerHelper.GetHashtable(randomFriendPost.text);
			
			ServerHelper.ValidateReturnParam(ht, "PostRandomFriend", postURL);
        }
    }

	// POST /player/requestFriend
	public static void StartPostFriendRequest(int playerId) {
		// Launches the friend request on the singleton.
		instance.StartCoroutine(instance.PostFriendRequest(playerId));
	}

	/// <summary>
	/// Sends the id being requested. The reply is validated with no expected checksum input.
	/// </summary>
	private IEnumerator PostFriendRequest(int playerId) {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + playerId + time);
		string postURL = ServerURLs.postFriendRequestURL + MyInfo.myIDURL + "&request_to=" + playerId
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW friendRequestPost = new WWW(postURL);
		yield return friendRequestPost;
		
		if (friendRequestPost.error != null) {
			Debug.LogWarning("PostFriendRequest Error: " + friendRequestPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(friendRequestPost.text);
			
			ServerHelper.ValidateReturnParam(ht, "PostFriendRequest", postURL);
        }
    }

	// POST /common/shopTransaction
	public static void StartPostShopTransaction(ShopItemType fromType, int fromAmount, int fromId, ShopItemType toType, int toAmount, int toId) {
		// Fire-and-forget form that starts the transaction without a result callback.
		instance.StartCoroutine(instance.PostShopTransaction(fromType, fromAmount, fromId, toType, toAmount, toId));
	}

	/// <summary>
	/// Records an exchange of one shop item for another.
	/// </summary>
	public IEnumerator PostShopTransaction(ShopItemType fromType, int fromAmount, int fromId, ShopItemType toType, 
		int toAmount, int toId, Action<string> result = null) {
		yield return StartCoroutine(EnsureInternet());

		// When offline, result gets null and the transaction is queued in CoinsGemsManager.
		if (NetworkManager.isOffline) {
			if (result != null) {
				result(null);
			}
			CoinsGemsManager.RecordLocalShopTransaction(fromType, fromAmount, fromId, toType, toAmount, toId);
			yield break;
		}
		
		// Negative ids become empty values in both the URL and the checksum input.
		string fromIDStr = fromId < 0 ? string.Empty : string.Empty + fromId;
		string toIDStr = toId < 0 ? string.Empty : string.Empty + toId;

		string time = nowStr;
		// Example: from type 2, amount 100, id -1 to type 5, amount 1, id 9 signs 2100519 plus
		// time.
		string checksum = ServerHelper.GetChecksumWithID(string.Empty 
			+ (int)fromType + fromAmount + fromIDStr + (int)toType + toAmount + toIDStr + time);
		string postURL = ServerURLs.postShopTransactionURL + MyInfo.myIDURL + "&from_shop_items_id=" + ((int) fromType) +
						"&from_amount=" + fromAmount + "&from_id=" + fromIDStr + "&to_shop_items_id=" + 
						((int) toType) + "&to_amount=" + toAmount + "&to_id=" + toIDStr
						+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW shopTransactionPost = new WWW(postURL);
		yield return shopTransactionPost;
		
		if (shopTransactionPost.error != null) {
			string error = "PostShopTransaction Error: " + shopTransactionPost.error;
			Debug.LogWarning(error);
			// Transport errors are reported to the server and give result null, the same signal
			// used for offline.
			StartCoroutine(PostError(5, error));
			if (result != null) {
				result(null);
			}
		} else {
			Hashtable ht = ServerHelper.GetHashtable(shopTransactionPost.text);
			
			// A reply without result concatenates as nothing, so the expected input is the
			// checksum followed by two pipes.
			if (ServerHelper.ValidateReturnParam(ht, 
				checksum + "|" + ht["result"] + "|",
				"PostShopTransaction", postURL)) {
				if (result != null) {
					// A validated reply without a result key passes an empty string, which differs
					// from the null used for failures.
					result(ht.ContainsKey("result") ? string.Empty + ht["result"] : string.Empty);
				}
			}
        }
    }

	// POST /common/shopTransaction2
	public IEnumerator PostLocalShopTransaction() {
		// Replays the queued shop transactions in one request.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string checksumRaw = string.Empty;
		string postURL = ServerURLs.postLocalShopTransactionURL + MyInfo.myIDURL;

		// Invalid records are skipped. Valid ones add their own checksum and URL fragments in
		// order.
		foreach (string s in CoinsGemsManager.localShopTransactionStrArray) {
			if (!LocalShopTrasaction.CheckDataValid(s)) {
				continue;
			}

			LocalShopTrasaction lst = new LocalShopTrasaction(s);
			checksumRaw += lst.checksumRaw;
			postURL += lst.url;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(checksumRaw + time);
		postURL += ServerHelper.AppendParam(time, checksum);
		// Avoid local cache
		postURL += "&v=1010";

		if (debugMode)
			Debug.Log(postURL);

		WWW localLocalShopTransactionPost = new WWW(postURL);
		yield return localLocalShopTransactionPost;
		
		if (localLocalShopTransactionPost.error != null) {
			Debug.LogWarning("PostLocalShopTransaction Error: " + localLocalShopTransactionPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(localLocalShopTransactionPost.text);
			
			if (ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostLocalShopTransaction", 
				postURL, false)) {
				// The queue is cleared only after the reply validates.
				CoinsGemsManager.ClearLocalShopTransaction();
			}
        }
    }

	// POST /common/iapTransactionUnpaid
	public IEnumerator PostIAPTransactionUnpaid(float price, string currency, string iapId, 
		ShopItemType shopItemType, int amount, int targetId, Action<int> result) {
		// Registers a purchase before payment and returns the server transaction id, the value
		// PostIAPTransactionPaid takes. When offline, result gets 0 and the purchase is queued
		// locally.
		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			if (result != null) {
				result(0);
			}
			CoinsGemsManager.RecordLocalIAPTransaction(price, currency, iapId, shopItemType, amount, targetId);
			yield break;
		}

		string time = nowStr;
		// The checksum covers channel, price, currency, item type, amount and target. iap_id is
		// sent but not signed.
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + ServerHelper.myChannel + 
			price + currency + ((int) shopItemType) + amount + targetId + time);
		string postURL = ServerURLs.postIAPTransactionUnpaidURL + MyInfo.myIDURL 
			+ "&source=" + ServerHelper.myChannel + "&price=" + price 
			+ "&currency=" + WWW.EscapeURL(currency) + "&iap_id=" + iapId 
			+ "&shop_items_id=" + ((int) shopItemType) + "&amount=" + amount + "&target_id=" + targetId
			+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW iapTransactionUnpaidPost = new WWW(postURL);
		yield return iapTransactionUnpaidPost;
		
		if (iapTransactionUnpaidPost.error != null) {
			Debug.LogWarning("PostIAPTransactionUnpaid Error: " + iapTransactionUnpaidPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(iapTransactionUnpaidPost.text);
			
			if (ServerHelper.ValidateReturnParam(ht, PostIAPTransactionUnpaidReturnHashRaw(ht, checksum),
				"PostIAPTransactionUnpaid", postURL, false)) {
				int iapTransactionId = 0;
				// TryParse guards against a missing or non-numeric id. In that case the problem is
				// reported and result is not called.
				if (!ht.ContainsKey("id") || !int.TryParse(ht["id"].ToString(), out iapTransactionId)) {
					Debug.LogWarning("PostIAPTransactionUnpaid: No valid transaction ID returned.");
					StartCoroutine(PostError(5, "PostIAPTransactionUnpaid: No valid transaction ID returned."));	
				} else {
					result(iapTransactionId);
				}
			}
		}
    }

	string PostIAPTransactionUnpaidReturnHashRaw(Hashtable ht, string checksum) {
		return checksum + "|" + ServerHelper.GetChecksumRaw(ht, "id");
	}

	// POST /common/iapTransactionPaid
	public IEnumerator PostIAPTransactionPaid(int iapTransactionId) {
		// Unregistered or offline, the last locally queued purchase is marked paid instead.
		if (MyInfo.myID <= 0) {
			CoinsGemsManager.MarkLastLocalIAPTransactionPaid();
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			CoinsGemsManager.MarkLastLocalIAPTransactionPaid();
			yield break;
		}

		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + iapTransactionId + time);
		string postURL = ServerURLs.postIAPTransactionPaidURL + MyInfo.myIDURL 
			+ "&id=" + iapTransactionId + ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW iapTransactionPaidPost = new WWW(postURL);
		yield return iapTransactionPaidPost;
		
		if (iapTransactionPaidPost.error != null) {
			Debug.LogWarning("PostIAPTransactionPaid Error: " + iapTransactionPaidPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(iapTransactionPaidPost.text);
			
			ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostIAPTransactionPaid", postURL);
        }
	}

	// POST /common/iapTransaction2
	public IEnumerator PostLocalIAPTransaction() {
		// Uploads the queued purchases in one request.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		int source = 4; // Android only
		string checksumRaw = string.Empty + source;
		string postURL = ServerURLs.postLocalIAPTransactionURL + MyInfo.myIDURL + "&source=" + source;

		// Every queued string is parsed without a validity check and appended in order.
		foreach (string s in CoinsGemsManager.localIAPTransactionStrArray) {
			LocalIAPTrasaction lst = new LocalIAPTrasaction(s);
			checksumRaw += lst.checksumRaw;
			postURL += lst.url;
		}
		
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(checksumRaw + time);
		postURL += ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW localLocalIAPTransactionPost = new WWW(postURL);
		yield return localLocalIAPTransactionPost;
		
		if (localLocalIAPTransactionPost.error != null) {
			Debug.LogWarning("PostLocalIAPTransaction Error: " + localLocalIAPTransactionPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(localLocalIAPTransactionPost.text);
			
			if (ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostLocalIAPTransaction",
				postURL, false)) {
				// The queue is cleared only after the reply validates.
				CoinsGemsManager.ClearLocalIAPTransaction();
			}
        }
    }

	// POST /player/petEgg
	public IEnumerator PostBuyPetEgg(EggType eggType, Action<int> result) {
		// Unregistered, a pet index is picked locally with Random.Range(1, count), whose upper
		// bound is exclusive. Example: 5 pets gives 1 to 4.
		if (MyInfo.myID <= 0) {
			result(UnityEngine.Random.Range(1, PetDatabase.pets.Count));
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			result(UnityEngine.Random.Range(1, PetDatabase.pets.Count));
			yield break;
		}
		
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + (int) eggType + time);
		string postURL = ServerURLs.postBuyPetEggURL + MyInfo.myIDURL + "&pet_eggs_id=" + 
			((int) eggType)
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW buyPetEggPost = new WWW(postURL);
		yield return buyPetEggPost;
		
		if (buyPetEggPost.error != null) {
			string error = "PostBuyPetEgg Error: " + buyPetEggPost.error;
			Debug.LogWarning(error);
			StartCoroutine(PostError(5, error));
		} else {
			Hashtable ht = ServerHelper.GetHashtable(buyPetEggPost.text);
			
			// The expected input puts the pets_id field's text before the echoed checksum.
			ServerHelper.ValidateReturnParam(ht, ServerHelper.GetChecksumRaw(ht, "pets_id") + 
				checksum + "|", "PostBuyPetEgg", postURL);
			result(CSVHelper.GetInt(string.Empty + ht["pets_id"], 0));
        }
    }

	// POST /player/startTutorial
	public IEnumerator PostStartTutorial(int tutorialId) {
		// Reports the start of a tutorial step.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + tutorialId + time);
		string postURL = ServerURLs.postStartTutorialURL + MyInfo.myIDURL + "&tutorials_id=" + 
			tutorialId
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW startTutorialPost = new WWW(postURL);
		yield return startTutorialPost;
		
		if (startTutorialPost.error != null) {
			Debug.LogWarning("PostStartTutorial Error: " + startTutorialPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(startTutorialPost.text);
			
			// In SERVER_MODE a rejected start removes the current tutorial page and object and
			// hides any speech text.
			if (!ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostStartTutorial", postURL)
					&& ServerSettings.SERVER_MODE) {
				TutorialInstance.currentInstance.DestoryThisPage(true);
				TutorialManager.instance.DestoryCurrentTutorialGO();
                if (DadSpeech.instance != null) {
                  DadSpeech.instance.HideText();  
                }
			}
        }
    }

	// POST /player/feedback
	public IEnumerator PostFeedback(string text) {
		// Signs the raw text. The URL carries it escaped.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + text + time);
		string postURL = ServerURLs.postFeedbackURL + MyInfo.myIDURL
			+ "&text=" + WWW.EscapeURL(text) + ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW feedbackPost = new WWW(postURL);
		yield return feedbackPost;
		
		if (feedbackPost.error != null) {
			Debug.LogWarning("PostFeedback Error: " + feedbackPost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(feedbackPost.text);
			
			ServerHelper.ValidateReturnParam(ht, checksum + "|", "PostFeedback", postURL, false);
        }
    }

	// POST /player/redeemCode
	public IEnumerator PostRedeemCode(string code, Action<ServerRedeemCodeRewards> result) {
		// Redeems a code. A validated reply becomes the reward set passed to result.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + code + time);
        string postURL = ServerURLs.postRedeemCodeURL + MyInfo.myIDURL + "&code=" + WWW.EscapeURL(code)
			+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW redeemCodePost = new WWW(postURL);
		yield return redeemCodePost;
		
		if (redeemCodePost.error != null) {
			Debug.LogWarning("PostRedeemCode Error: " + redeemCodePost.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(redeemCodePost.text);
			
			if (ServerHelper.ValidateReturnParam(ht, PostRedeemCodeReturnHashRaw(ht, checksum),
				"PostRedeemCode", postURL, false)) {
				// A rejected code shows a localized failure dialog with the server's error text,
				// and result is not called.
				result(new ServerRedeemCodeRewards(ht));
			} else {
				UIConfirm.Show(UIConfirm.Type.Normal, 
					StringHelper.Localize("Redeem Failed"), 
					StringHelper.Localize(string.Empty + ht["error"]),
					0, -1);
			}
		}
	}

	/// <summary>
	/// The expected input is built from the reward rows' item type, amount and target.
	/// </summary>
	string PostRedeemCodeReturnHashRaw(Hashtable ht, string checksum) {
		return ServerHelper.GetOrderedChecksumRawWithKeys(ht, 
			"shop_items_id", "amount", "target_id");
	}

	// POST /common/error
	public static void StartPostError(int type, string comment, string url = "") {
		// Launches an error report on the singleton.
		instance.StartCoroutine(instance.PostError(type, comment, url));
	}

	/// <summary>
	/// The reply is not validated, and a transport error is only logged, so a report never triggers
	/// another report.
	/// </summary>
	public IEnumerator PostError(int type, string comment, string url = "") {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string time = nowStr;
		// Signs type, comment and url plus time. The URL carries the comment and url escaped.
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + type + comment + url + time);
		string postURL = ServerURLs.postErrorURL + MyInfo.myIDURL + "&type=" + type
				+ "&comment=" + WWW.EscapeURL(comment) + "&url=" + WWW.EscapeURL(url)
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(postURL);

		WWW errorPost = new WWW(postURL);
		yield return errorPost;
		
		if (errorPost.error != null) {
			Debug.LogWarning("PostError Error: " + errorPost.error);
        }
    }

	// POST /player/version
	public IEnumerator PostVersion() {
		if (NetworkManager.isOffline || MyInfo.myID <= 0) {
			yield break;
		}
		yield break;
	}

	// POST /player/delete
	public IEnumerator DeletePlayer() {
		// Signs only the time. The reply is validated with no expected checksum input.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(time);
		string deleteURL = ServerURLs.deletePlayerURL + MyInfo.myIDURL 
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(deleteURL);

		WWW playerDelete = new WWW(deleteURL);
		yield return playerDelete;
		
		if (playerDelete.error != null) {
			Debug.LogWarning("DeletePlayer Error: " + playerDelete.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(playerDelete.text);
			
			ServerHelper.ValidateReturnParam(ht, "DeletePlayer", deleteURL);
        }
    }

	// POST /player/deleteFriend
	public static void StartDeleteFriend(int playerID) {
		// Launches the friend removal on the singleton.
		instance.StartCoroutine(instance.DeleteFriend(playerID));
	}

	public IEnumerator DeleteFriend(int playerID) {
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		// The pair is sent smaller id first, so a friendship is signed the same way whichever side
		// removes it. Example: my id 40 and friend 12 send 12 and 40.
		int playerID1 = Mathf.Min(MyInfo.myID, playerID);
		int playerID2 = Mathf.Max(MyInfo.myID, playerID);
		string time = nowStr;
		string checksum = ServerHelper.GetChecksumWithID(string.Empty + playerID1 + playerID2 + time);
		string deleteURL = ServerURLs.deleteFriendURL + MyInfo.myIDURL + "&players_id_1=" + playerID1 
			+ "&players_id_2=" + playerID2
				+ ServerHelper.AppendParam(time, checksum);

		if (debugMode)
			Debug.Log(deleteURL);

		WWW friendDelete = new WWW(deleteURL);
		yield return friendDelete;
		
		if (friendDelete.error != null) {
			Debug.LogWarning("DeleteFriend Error: " + friendDelete.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(friendDelete.text);
			
			
			ServerHelper.ValidateReturnParam(ht, "DeleteFriend", deleteURL);
        }
    }

	// POST /player/deleteDevice
	public IEnumerator DeleteDevice(string registerID) {
		// Unsigned, like the GET calls. Only the register id and the timestamp are added.
		if (MyInfo.myID <= 0) {
			yield break;
		}

		yield return StartCoroutine(EnsureInternet());
		if (NetworkManager.isOffline) {
			yield break;
		}
		
		string deleteURL = ServerURLs.deleteDeviceURL + MyInfo.myIDURL + 
			"&register_id=" + registerID + nowStrURL;

		if (debugMode)
			Debug.Log(deleteURL);

		WWW deviceDelete = new WWW(deleteURL);
		yield return deviceDelete;
		
		if (deviceDelete.error != null) {
			Debug.LogWarning("DeleteDevice Error: " + deviceDelete.error);
		} else {
			Hashtable ht = ServerHelper.GetHashtable(deviceDelete.text);
			
			ServerHelper.ValidateReturnParam(ht, "DeleteDevice", deleteURL);
        }
    }

	/// <summary>
	/// Entry point for callers outside a coroutine.
	/// </summary>
	public void UpdateAllLocal() {
		StartCoroutine(UpdateAllLocalCoroutine());
	}

	/// <summary>
	/// Pulls player, cards, clothing, stages and characters one after another, overwriting local
	/// stores through the Update methods, and then reloads the scene. A skipped or failed step
	/// leaves its store unchanged, and the reload still happens.
	/// </summary>
	public IEnumerator UpdateAllLocalCoroutine(bool updateLocalPlayer = true) {
		UILoadingDialogue.isEnabled = true;
		UILoadingDialogue.Show("ServerManager:UpdateAllLocalCoroutine");

		// Pass false to keep the local player record and refresh only the collections.
		if (updateLocalPlayer) {
	        yield return StartCoroutine(GetPlayer((ServerPlayer value) => {
	            UpdatePlayer(value);
	        }));
		}
        
        yield return StartCoroutine(GetAllCards((string[] value) => {
            UpdateCards(value);
        }));

        yield return StartCoroutine(GetAllClothings((ServerClothes[] value) => {
            UpdateClothes(value);
        }));

        yield return StartCoroutine(GetStagePassed((Dictionary<int, int> value) => {
            UpdateStagePassed(value);
        }));

		yield return StartCoroutine(GetCharacters((ServerCharacter[] value) => {
            UpdateCharacters(value);
        }));

        // The loading dialog is hidden only after every fetch has finished.
        UILoadingDialogue.Hide();
		GameManager.ResetScene();
        PlayerPrefs.SetInt("LogoAnimDisabled", 1);
        // Reloads the active scene so its objects start again from the refreshed stores.
        Application.LoadLevel(Application.loadedLevel);
    }

	/// <summary>
	/// Copies the server record into local state through the manager setters. The library UI is
	/// reset when it exists.
	/// </summary>
	public void UpdatePlayer(ServerPlayer player) {
		MyInfo.myID = player.id;
		MyInfo.myFBID = player.fbID;
		MyInfo.myName = player.name;
        CoinsGemsManager.SetCoins(player.coins);
        CoinsGemsManager.SetGems(player.gems);
        MyInfo.highscore = player.epicHighscore;
        CharacterBag.bagSize = player.bagSize;

        GameManager.totalGamePlayed = player.totalPlayed;
        if (UILibrary.instance != null) {
            UILibrary.instance.Reset();
        }
    }
	
    /// <summary>
    /// The first three strings fill the deck slots, with null or empty entries clearing a slot. The
    /// rest fill library slots from 0. Example: 5 strings give three deck cards and library slots 0
    /// and 1.
    /// </summary>
    private void UpdateCards(string[] cardServerStrs) {
        CardDeck.instance.Reset();

        for (int i = 0; i < 3; i++) {
            if (cardServerStrs == null || cardServerStrs.Length <= i
                    || string.IsNullOrEmpty(cardServerStrs[i])) {
                CardDeck.Replace(i, null, true);
                continue;
            }

            CardDeck.Replace(i, CardGameItem.CreateFromPlayerPrefs(cardServerStrs[i]), true);
        }

        CardLibrary.instance.CleanUp();
        // The loop runs Length minus 3 times, so it does nothing when three or fewer strings
        // arrive.
        for (int i = 0, imax = cardServerStrs.Length - 3; i < imax; i ++) {
			// An empty string leaves that library slot as CleanUp left it.
			if (!string.IsNullOrEmpty(cardServerStrs[i + 3])) {
			    CardLibrary.Replace(i, CardGameItem.CreateFromPlayerPrefs(cardServerStrs[i + 3]), true);
			}
        }
		CardLibrary.UpdateCardsTotal();
    }

	private void UpdateClothes(ServerClothes[] clothes) {
		// Rebuilds the owned set from the server's ids and saves it.
		ClothingDatabase.ownedItems.Clear();

		foreach (var c in clothes) {
			ClothingDatabase.ownedItems.Add(ClothingDatabase.GetItem(c.id));
		}
		ClothingDatabase.SaveOwnedClothes();
    }

	private void UpdateTickets(ServerTicket[] tickets) {
		// Applies each ticket's quantity to its world.
		foreach (var t in tickets) {
			TicketDatabase.UpdateTickets(t.world, t.quantity);
		}
    }
    
    private void UpdateStagePassed(Dictionary<int, int> stageStars) {
        // When no stages are returned, the local stage record is deleted.
        if (stageStars.Count <= 0) {
    		StageManager.instance.DeleteStageRecord();
            return;
        }
    }

	private void UpdateWearedClothings(ServerClothesWeared clothesWeared) {
		// Writes the seven slots in the fixed order, reads them back, then redraws the outfit.
		ClothingChanger.WriteWearedClothings(new int[] {
			clothesWeared.headwear,
			clothesWeared.handwear,
			clothesWeared.eyewear,
			clothesWeared.shoes,
			clothesWeared.pacificier,
			clothesWeared.clothes,
			clothesWeared.bag
		});

		ClothingChanger.ReadWearedClothings();
		ClothingChanger.instance.Reset(ShopItemType.None, true, true);
    }

	private void UpdateCharacters(ServerCharacter[] characters) {
		// Writes the whole server character array to CharacterDatabase.
		CharacterDatabase.Write(characters);
    }

	private void UpdateActiveCharacter(int characterId) {
        // Ids of 0 or less are ignored. Otherwise the id is mapped to its database index before
        // the character is rebuilt.
        if (characterId <= 0) {
            return;
        }
        
        CharacterManager.activeIndex = 
			CharacterDatabase.GetItem(characterId).index;
        CharacterManager.ResetCharacter();
    }

	private void UpdateActivePet(int activeIndex) {
        // Stores the index and updates the pet screen. UIPets.instance must exist.
        PetDatabase.currentPetIndex = activeIndex;
        UIPets.instance.SelectCurrentPetSlot();
    }

	private IEnumerator GetPlayerProfilePicCoroutine(string fbID, Action<Texture2D> result) {
		string filePath;
		// An empty social id gives the default picture. Otherwise the cached file in persistent
		// storage is read.
		if (fbID != string.Empty) {
			filePath = Application.persistentDataPath + "/profile_pic_" + fbID + ".jpg";
		} else {
			result(AssetBundleManager.defaultProfilePic);
			yield break;
		}

		byte[] bytes = null;
		// A failed read is swallowed and leaves bytes null.
		try {
			bytes = File.ReadAllBytes(filePath);
		} catch (Exception) {
		}
		
		// A 50 by 50 RGB texture is created, and LoadImage replaces it with the file's image.
		Texture2D tex = new Texture2D(50, 50, TextureFormat.RGB24, false);
		tex.LoadImage(bytes);
		result(tex);
	}
	#endregion

	#region MonoBehaviour callbacks
	void OnApplicationPause(bool isPaused) {
		// Pausing logs out synchronously. Resuming logs back in, but only once GameManager reports
		// networking initialized.
		if (isPaused) {
			PostLogout();
		} else {
			if (!GameManager.networkInitialized) {
				// GameManager is not ready
				return;
			}
			StartCoroutine(PostLogin());
		}
    }

	void OnApplicationQuit() {
		// Quitting sends the same synchronous logout as pausing.
		PostLogout();
    }
	#endregion
}

/*
 * Describes one player entry (a friend, random player or robot) and converts it to and from the
 * forms the game stores and receives. An entry can come from constructor arguments, from a server
 * Hashtable, or from a comma-joined PlayerPrefs row that playerPrefsString writes and the string
 * constructor reads back. Static helpers build robot opponents from name-keyed tables, build a
 * leaderboard of fixed entries with MyInfo.myStats placed by score, and sort or copy lists. MyInfo
 * persists its friend and request lists through these rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerStats {
	/// <summary>
	/// Maps robot name to card name. ROBOTS_HIGHSCORE_DICT must have the same keys, because the
	/// robot builders look each name up in both and a missing key throws KeyNotFoundException.
	/// </summary>
	public static readonly Dictionary<string, string> ROBOTS_ITEMS_DICT = new Dictionary<string, string>() {
		{ "Cow God", "Trophy Attack" },
		{ "Mad Solo", "Ice Shields x2" },
		{ "Koala Kim", "Lulu" }
	};

	private static readonly Dictionary<string, int> ROBOTS_HIGHSCORE_DICT = new Dictionary<string, int>() {
		{ "Cow God", 5000 },
		{ "Mad Solo", 3000 },
		{ "Koala Kim", 1000 }
	};

	/// <summary>
	/// Written in descending score order. CreateTopRobotsList places the player by walking these
	/// keys, so its result is ranked only if they enumerate in this order.
	/// </summary>
	private static readonly Dictionary<string, int> TOP_ROBOTS_HIGHSCORE_DICT = new Dictionary<string, int>() {
		{ "Homer Simpson", 25000 }, 
		{ "Bugs Bunny", 24000 }, 
		{ "Jesus", 23000 }, 
		{ "Adolf Hitler", 22000 }, 
		{ "Piero da Vinci", 21000 }, 
		{ "Isaac Newton", 20000 }, 
		{ "Britney Spears", 19000 }, 
		{ "Keroro", 18000 }, 
		{ "Jennifer Aniston", 17000 }, 
		{ "Justin Bieber", 16000 }, 
		{ "Sweaty Chair", 15000 }, 
		{ "Mickey Mouse", 14000 }, 
		{ "Donald Duck", 13000 }, 
		{ "Leonardo DiCaprio", 12000 }, 
		{ "Hello Kitty", 11000 }, 
		{ "Will Smith", 10000 }, 
		{ "Yiu Ming", 9000 }, 
		{ "Johnny Depp", 8000 }, 
		{ "James Bond", 7000 }, 
		{ "Kate Perry", 6000 }, 
		{ "Avril Lavigne", 5000 }, 
		{ "Bill Gates", 4000 }, 
		{ "Lady Gaga", 3000 }, 
		{ "Michael Jackson", 2000 }, 
		{ "Harry Potter", 1000 }
	};

	public static UnityEngine.Texture2D DEFAULT_PROFILE_PIC;

	public int id = 0;
	public PlayerStatsType type = PlayerStatsType.Facebook;
	public string fbID = string.Empty;
	public string name = string.Empty;
	public int highscore = 0;
	public int activedCharacter;
	public List<ClothingItem> wearedClothing;
	public CardGameItem card = null;

	/// <summary>
	/// default(DateTime) means unset, both here and in playerPrefsString, which writes an empty
	/// column for it.
	/// </summary>
	public DateTime lastUsed = default(DateTime);
	public MinionLoot minionLoot;
	
	private Texture _profilePic;

	/// <summary>
	/// Loads by Facebook ID on first read. A null result is not kept, so each read retries.
	/// Assigning a texture skips the lookup.
	/// </summary>
	public Texture profilePic {
		get { if (_profilePic == null) _profilePic = ServerHelper.GetPlayerProfilePic(fbID);
			return _profilePic; }
		set { _profilePic = value; }
	}

	public string displayName {
		get { 
			if (string.IsNullOrEmpty(name)) return StringHelper.Localize("Player {0}", id + string.Empty);
			if (type == PlayerStatsType.Robot) return StringHelper.Localize(name);
			return name;
		}
	}

	/// <summary>
	/// True when this score does not beat the player's own; with both at 3000, the entry counts as
	/// a minion.
	/// </summary>
	public bool isMinion {
		get { return highscore <= MyInfo.highscore; }
	}

	/// <summary>
	/// Writes eight columns: id, type as a number, Facebook ID, name, high score, card, lastUsed as
	/// its ToBinary value, and loot. A missing card, an unset lastUsed or null loot each leave an
	/// empty column.
	/// </summary>
	public string playerPrefsString {
		// Fields are joined with commas and not escaped, so a Facebook ID containing a comma
		// shifts the columns that the string constructor reads back; extra columns go into the name.
		get { return string.Empty + id + "," + (int)type + "," + fbID + "," + name + "," 
				+ highscore + "," + (card != null ? card.serverString : string.Empty) + ","
				+ (lastUsed != default(DateTime) ? string.Empty + lastUsed.ToBinary() : string.Empty) + ","
				+ minionLoot;
		}
	}

	public PlayerStats(int id = 0, PlayerStatsType type = PlayerStatsType.Facebook,
						string fbID = "", string name = "", int highscore = 0, CardGameItem card = null,
						DateTime lastUsed = default(DateTime), MinionLoot minionLoot = null) {
		this.id = id;
		this.type = type;
		this.fbID = fbID;
		this.name = name;
		this.highscore = highscore;
		this.card = card;
		this.lastUsed = lastUsed;

		// Only Facebook and RandomAdded entries get server time for an unset lastUsed and a fresh
		// MinionLoot; robots keep null loot and an unset lastUsed.
		if (type == PlayerStatsType.Facebook || type == PlayerStatsType.RandomAdded) {
			if (lastUsed == default(DateTime)) this.lastUsed = ServerManager.serverTime;
			
			this.minionLoot = minionLoot;
			if (minionLoot == null) this.minionLoot = new MinionLoot();
		}
	}

	/// <summary>
	/// Reads a playerPrefsString row and needs at least eight columns. Columns beyond eight are
	/// treated as commas inside the name. For example, the name "A,B" gives nine columns, so extra
	/// is 1, the name joins columns 3 and 4, and every later field shifts by one. The type-based
	/// defaults of the other constructors are not applied here.
	/// </summary>
	public PlayerStats(string row) {
		var rowArr = row.Split(',');
		int extra = Math.Max(0, rowArr.Length - 8);

		id = CSVHelper.GetInt(rowArr[0]);
		type = (PlayerStatsType) CSVHelper.GetInt(rowArr[1]);
		fbID = rowArr[2];
		name = string.Join(",", rowArr, 3, 1 + extra);
		highscore = CSVHelper.GetInt(rowArr[4 + extra]);
		card = CardGameItem.CreateFromPlayerPrefs(rowArr[5 + extra]);

		// An empty lastUsed column becomes two days before server time.
		lastUsed = DateTime.FromBinary(Convert.ToInt64(string.IsNullOrEmpty(rowArr[6 + extra])
													   ? ServerManager.serverTime.AddDays(-2).ToBinary().ToString()
													   : rowArr[6 + extra]));

		minionLoot = MinionLoot.CreateMinionLoot(rowArr[7 + extra]);
	}
	
	/// <summary>
	/// Builds an entry from a server reply. fbID is always empty, and a missing score or
	/// active_character becomes 0 or 1 respectively.
	/// </summary>
	public PlayerStats(Hashtable ht, PlayerStatsType type = PlayerStatsType.RandomAdded) {
		id = CSVHelper.GetInt(ht["id"] + string.Empty);
		this.type = type;
		fbID = string.Empty;
		name = ht.ContainsKey("name") && string.IsNullOrEmpty(ht["name"] + string.Empty) == false ? ht["name"] + string.Empty : string.Empty;
		highscore = ht.ContainsKey("epic_highscore") ? CSVHelper.GetInt(ht["epic_highscore"] + string.Empty) : 0;
		card = ht.ContainsKey("friend_card") && string.IsNullOrEmpty(ht["friend_card"] + string.Empty) == false ? CardGameItem.CreateFromPlayerPrefs(ht["friend_card"] + string.Empty) : null;

		// Set to unset before the type check, so Facebook and RandomAdded entries get server time
		// while other types stay unset.
		lastUsed = default(DateTime);
		if (type == PlayerStatsType.Facebook || type == PlayerStatsType.RandomAdded) {
			if (lastUsed == default(DateTime)) lastUsed = ServerManager.serverTime;
			
			if (minionLoot == null) minionLoot = new MinionLoot();
		}

		activedCharacter = ht.ContainsKey("active_character") ? CSVHelper.GetInt(ht["active_character"] + string.Empty) : 1;
		// Adds one item per non-null slot key, in a fixed order from headwear to bag; missing
		// slots leave the list shorter.
		wearedClothing = new List<ClothingItem>();
		if (ht.ContainsKey("headwear") && ht["headwear"] != null)
		{
			wearedClothing.Add(ClothingDatabase.GetItem(CSVHelper.GetInt(ht["headwear"] + string.Empty)));
		}
		if (ht.ContainsKey("handwear") && ht["handwear"] != null)
		{
			wearedClothing.Add(ClothingDatabase.GetItem(CSVHelper.GetInt(ht["handwear"] + string.Empty)));
		}
		if (ht.ContainsKey("eyewear") && ht["eyewear"] != null)
		{
			wearedClothing.Add(ClothingDatabase.GetItem(CSVHelper.GetInt(ht["eyewear"] + string.Empty)));
		}
		if (ht.ContainsKey("shoes") && ht["shoes"] != null)
		{
			wearedClothing.Add(ClothingDatabase.GetItem(CSVHelper.GetInt(ht["shoes"] + string.Empty)));
		}
		if (ht.ContainsKey("pacificier") && ht["pacificier"] != null)
		{
			wearedClothing.Add(ClothingDatabase.GetItem(CSVHelper.GetInt(ht["pacificier"] + string.Empty)));
		}
		if (ht.ContainsKey("clothes") && ht["clothes"] != null)
		{
			wearedClothing.Add(ClothingDatabase.GetItem(CSVHelper.GetInt(ht["clothes"] + string.Empty)));
		}
		if (ht.ContainsKey("bag") && ht["bag"] != null)
		{
			wearedClothing.Add(ClothingDatabase.GetItem(CSVHelper.GetInt(ht["bag"] + string.Empty)));
		}
	}
	
	/// <summary>
	/// Not a full shuffle: it starts at a random index and takes each name in turn, wrapping to the
	/// start. With three robots and a start of 2, the order is keys 2, 0, 1. Each robot's texture
	/// name is its lowercased name with spaces turned into underscores.
	/// </summary>
	public static PlayerStats[] GetAllRobotStatsRandomOrder() {
		var list = new PlayerStats[ROBOTS_ITEMS_DICT.Count];
		
		var keys = new List<string>(ROBOTS_ITEMS_DICT.Keys);
		int robotIndex = UnityEngine.Random.Range(0, keys.Count);
		
		string robotName;
		for (int i = 0, count = ROBOTS_ITEMS_DICT.Count; i < count; i++) {
			robotName = keys[robotIndex];
			
			var robotStats = new PlayerStats(type: PlayerStatsType.Robot, name: StringHelper.Localize(robotName), highscore: ROBOTS_HIGHSCORE_DICT[robotName],
			                                 card: new CardGameItem(CardDatabase.GetItem(ROBOTS_ITEMS_DICT[robotName])));
			robotStats.profilePic = AssetBundleManager.LoadTexture("profile_pic_" + robotName.ToLower().Replace(" ", "_"), true);
			list[i] = robotStats;
			
			robotIndex++;
			if (robotIndex >= keys.Count) robotIndex = 0;
		}
		
		return list;
	}
	
	/// <summary>
	/// An empty name picks a random robot; a name missing from the tables throws.
	/// </summary>
	public static PlayerStats GetRobotStats(string robotName = "") {
		if (robotName == string.Empty) {
			var keys = new List<string>(ROBOTS_ITEMS_DICT.Keys);
			robotName = keys[UnityEngine.Random.Range(0, keys.Count)];
		}
		
		var robotStats = new PlayerStats(type: PlayerStatsType.Robot, name: StringHelper.Localize(robotName), highscore: ROBOTS_HIGHSCORE_DICT[robotName],
		                                 card: new CardGameItem(CardDatabase.GetItem(ROBOTS_ITEMS_DICT[robotName])));
		robotStats.profilePic = AssetBundleManager.LoadTexture("profile_pic_" + robotName.ToLower().Replace(" ", "_"), true);
		return robotStats;
	}

	/// <summary>
	/// MyInfo.myStats, which must be assigned, goes in once, just ahead of the first entry whose
	/// score it meets. A score of 12500 lands before the 12000 entry. A score below the lowest
	/// entry is left out entirely.
	/// </summary>
	public static List<PlayerStats> CreateTopRobotsList() {
		var list = new List<PlayerStats>();
		bool addedMyInfo = false;

		foreach (var robotName in TOP_ROBOTS_HIGHSCORE_DICT.Keys) {
			var topStats = new PlayerStats();
			topStats.type = PlayerStatsType.Robot;
			topStats.name = robotName;
			topStats.highscore = TOP_ROBOTS_HIGHSCORE_DICT[robotName];
			topStats.profilePic = AssetBundleManager.defaultProfilePic;
			if (addedMyInfo == false && MyInfo.myStats.highscore >= topStats.highscore) {
				list.Add(MyInfo.myStats);
				addedMyInfo = true;
			}
			list.Add(topStats);
		}

		return list;
	}

	/// <summary>
	/// Builds one entry per row; a row with fewer than eight columns throws.
	/// </summary>
	public static List<PlayerStats> CreateList(string[] rows) {
		var list = new List<PlayerStats>();
		foreach (var row in rows) list.Add(new PlayerStats(row));
		return list;
	}
	
	/// <summary>
	/// Marks the entry as last used four hours before server time.
	/// </summary>
	public static void SetNewFriend(PlayerStats fs) {
		fs.lastUsed = ServerManager.serverTime.AddHours(-4);
		fs.type = PlayerStatsType.RandomAdded;
	}

	/// <summary>
	/// OrderBy is stable and builds a new list, so ties keep their order and the argument list is
	/// not changed.
	/// </summary>
	public static List<PlayerStats> SortByHighscore(List<PlayerStats> list) {
		list = list.OrderBy(i => i.highscore).ToList();
		return list;
	}
	
	public static List<PlayerStats> SortByHighscoreDesc(List<PlayerStats> list) {
		list = list.OrderByDescending(i => i.highscore).ToList();
		return list;
	}
	
	/// <summary>
	/// Shallow copy: a new list holding the same PlayerStats objects, so an edit to an entry shows
	/// in both lists. Null stays null.
	/// </summary>
	public static List<PlayerStats> CloneList(List<PlayerStats> list) {
		if (list == null) return null;
		
		list = list.ToList();
		
		return list;
	}

	public override string ToString() {
		return string.Format("[PlayerStats: ID={0}, type={1}, fbID={2}, name={3}, highscore={4}, card={5}, lastUsed={6}]"
			, id, type, fbID, name, highscore, card, lastUsed);
	}
}

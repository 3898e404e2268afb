using UnityEngine;

/// <summary>
/// One medal with three ranks. A rank is reached when the counter meets that rank's criterion, and
/// each reached rank can be claimed once for its gems. The definition comes from a row of
/// Resources/MedalDatabase.csv, the progress is kept in PlayerPrefs under KEY_MEDAL + id.
/// CSV = [id,name,description,type,criteria(bronze|silver|gold),gems(bronze|silver|gold),texture,titleNouns(a|b|...)]
/// </summary>
public class Medal
{
	/// <summary>
	/// None is zero, so a medal that was never reached reads as None; the number of a rank is its
	/// count of stars.
	/// </summary>
	public enum Rank
	{
		None,
		Bronze,
		Silver,
		Gold
	}

	/// <summary>
	/// Total counts for ever, OneRound counts within one run and starts again at zero, Value
	/// compares the amount of each event and earns one rank per event that meets the next criterion.
	/// </summary>
	public enum Type
	{
		Total,
		OneRound,
		Value
	}

	public const string KEY_MEDAL = "Medal";
	private const int NUM_RANKS = 3;
	private const string BUNDLE_NAME = "medals";

	private static Sprite _highlightSprite;
	public static Sprite highlightSprite
	{
		get
		{
			if (_highlightSprite == null)
				_highlightSprite = AssetBundleManager.LoadSprite(BUNDLE_NAME, "medal_highlight");
			return _highlightSprite;
		}
	}

	// Info
	public int id;
	public string name;
	public string description;		// "{0}" is the criterion of the rank described
	public Type type;
	public int[] criteria = new int[NUM_RANKS];
	public int[] gemsRewards = new int[NUM_RANKS];
	public string textureName;
	public string[] titleNouns;

	// Progress
	public Rank currRank = Rank.None;
	public Rank rewardedRank = Rank.None;
	public int counter;

	private Texture _texture;

	public Medal(string[] cols)
	{
		int i = 0;
		id = CSVHelper.GetInt(cols[i++], 0);
		name = cols[i++];
		description = cols[i++];
		type = (Type)System.Enum.Parse(typeof(Type), cols[i++], true);
		// An empty cell reads as no list: zero criteria and no gems.
		string[] criteriaStrs = CSVHelper.GetStringArrayBy(cols[i++], "|") ?? new string[0];
		string[] gemsStrs = CSVHelper.GetStringArrayBy(cols[i++], "|") ?? new string[0];
		for (int r = 0; r < NUM_RANKS; r++)
		{
			criteria[r] = r < criteriaStrs.Length ? CSVHelper.GetInt(criteriaStrs[r], 0) : 0;
			gemsRewards[r] = r < gemsStrs.Length ? CSVHelper.GetInt(gemsStrs[r], 0) : 0;
		}
		textureName = cols.Length > i ? cols[i++] : string.Empty;
		titleNouns = cols.Length > i && !string.IsNullOrEmpty(cols[i]) ? CSVHelper.GetStringArrayBy(cols[i], "|") : new string[0];
	}

	#region Properties
	public bool isIncrement
	{
		get { return type != Type.Value; }
	}

	public bool isRoundBased
	{
		get { return type == Type.OneRound; }
	}

	public bool isObtained
	{
		get { return currRank != Rank.None; }
	}

	/// <summary>
	/// A reached rank that has not been claimed yet.
	/// </summary>
	public bool hasReward
	{
		get { return rewardedRank < currRank; }
	}

	/// <summary>
	/// The rank the next claim pays for; stays Gold once Gold is claimed.
	/// </summary>
	public Rank nextRewardRank
	{
		get { return rewardedRank == Rank.Gold ? Rank.Gold : rewardedRank + 1; }
	}

	public int numGemsReward
	{
		get { return gemsRewards[(int)nextRewardRank - 1]; }
	}

	public string rewardStr
	{
		get { return "x" + numGemsReward; }
	}

	/// <summary>
	/// Criterion of the rank after the current one; Gold's own once Gold is reached.
	/// </summary>
	public int nextCriteria1
	{
		get { return criteria[Mathf.Min((int)currRank, NUM_RANKS - 1)]; }
	}

	public float progressFill
	{
		get { return nextCriteria1 <= 0 ? 1f : Mathf.Clamp01((float)counter / nextCriteria1); }
	}

	/// <summary>
	/// Only lifetime counters are worth keeping, locally and on the server.
	/// </summary>
	public bool shouldRecordCounter
	{
		get { return type == Type.Total; }
	}

	public Texture texture
	{
		get
		{
			if (_texture == null)
				_texture = AssetBundleManager.LoadTexture(BUNDLE_NAME, textureName);
			return _texture;
		}
	}

	public Texture rankTexture
	{
		get { return currRank == Rank.None ? null : AssetBundleManager.LoadTexture(BUNDLE_NAME, rankFileName); }
	}

	public Sprite rankSprite
	{
		get { return currRank == Rank.None ? null : AssetBundleManager.LoadSprite(BUNDLE_NAME, rankFileName); }
	}

	private string rankFileName
	{
		get { return "medal_rank_" + currRank.ToString().ToLower(); }
	}

	/// <summary>
	/// Checksum text of this medal for the batched offline progress post; it carries the same
	/// values as url.
	/// </summary>
	public string checksumRaw
	{
		get { return string.Empty + id + (int)currRank + (int)rewardedRank + (shouldRecordCounter ? counter.ToString() : string.Empty); }
	}

	/// <summary>
	/// Parameters of this medal for the batched offline progress post, keyed by medal id.
	/// </summary>
	public string url
	{
		get
		{
			string key = "&medals[" + id + "]";
			return key + "[current_rank]=" + (int)currRank + key + "[rewarded_rank]=" + (int)rewardedRank
				+ (shouldRecordCounter ? key + "[count]=" + counter : string.Empty);
		}
	}
	#endregion

	#region Methods
	public string GetDescription(Rank rank)
	{
		int index = Mathf.Clamp((int)rank, 1, NUM_RANKS) - 1;
		return StringHelper.Localize(description, string.Empty + criteria[index]);
	}

	public string GetRandomTitleNoun()
	{
		if (titleNouns == null || titleNouns.Length == 0)
			return name;
		return titleNouns[Random.Range(0, titleNouns.Length)];
	}

	/// <summary>
	/// Counts the amount (or takes it as this event's value) and returns true when that reaches a
	/// new rank. A counting medal may pass several ranks at once; a Value medal gains one rank per
	/// event.
	/// </summary>
	public bool AddProgress(int amount)
	{
		if (isIncrement)
			counter += amount;
		else
			counter = amount;

		Rank reached = currRank;
		if (isIncrement)
		{
			while ((int)reached < NUM_RANKS && counter >= criteria[(int)reached])
				reached++;
		}
		else if ((int)reached < NUM_RANKS && counter >= criteria[(int)reached])
		{
			reached++;
		}

		if (reached == currRank)
			return false;
		currRank = reached;
		return true;
	}

	/// <summary>
	/// Claims the next unclaimed rank once: its gems are given and the claim is saved.
	/// </summary>
	public void DoReward()
	{
		if (!hasReward)
			return;
		int gems = numGemsReward;
		rewardedRank = nextRewardRank;
		CoinsGemsManager.GainGems(gems);
		Write();
	}

	public void ResetRound()
	{
		if (isRoundBased)
			counter = 0;
	}

	public void ResetProgress()
	{
		currRank = Rank.None;
		rewardedRank = Rank.None;
		counter = 0;
		Write();
	}

	public void UpdateFromServer(int currentRank, int rewardedRank, int count)
	{
		this.currRank = (Rank)Mathf.Clamp(currentRank, 0, NUM_RANKS);
		this.rewardedRank = (Rank)Mathf.Clamp(rewardedRank, 0, (int)this.currRank);
		if (shouldRecordCounter)
			counter = count;
		Write();
	}

	/// <summary>
	/// Stored as [currRank, rewardedRank, counter]; the counter only for lifetime medals.
	/// </summary>
	public void Read()
	{
		int[] data = PlayerPrefsX.GetIntArray(KEY_MEDAL + id);
		if (data.Length < 3)
			return;
		currRank = (Rank)Mathf.Clamp(data[0], 0, NUM_RANKS);
		rewardedRank = (Rank)Mathf.Clamp(data[1], 0, (int)currRank);
		counter = shouldRecordCounter ? data[2] : 0;
	}

	public void Write()
	{
		PlayerPrefsX.SetIntArray(KEY_MEDAL + id, (int)currRank, (int)rewardedRank, shouldRecordCounter ? counter : 0);
	}

	public override string ToString()
	{
		return string.Format("[Medal: id={0}, name={1}, type={2}, currRank={3}, rewardedRank={4}, counter={5}]", id, name, type, currRank, rewardedRank, counter);
	}
	#endregion
}

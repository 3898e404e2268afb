using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Counts the game's events into the medals. A count that reaches a rank records the medal in
/// this round's lists; PlayerPrefs and the server hear of it at once or at the end of the round,
/// as the caller asks.
/// </summary>
public class MedalManager : MonoBehaviour
{
	/// <summary>
	/// The ranks under the names the ending panel compares with; each is a Medal.Rank.
	/// </summary>
	public static class RankType
	{
		public const Medal.Rank NoRank = Medal.Rank.None;
	}

	private const string KEY_LOCAL_MEDAL_PROGRESS = "LocalMedalProgress";

	public static MedalManager instance;

	/// <summary>
	/// Medals whose progress was kept while offline, sent in one post when online (PlayerPrefs).
	/// </summary>
	public static List<int> localMedalProgressIdList = new List<int>();

	// Medals counted but not yet saved, and medals ranked up but not yet posted.
	private static List<Medal> unsavedMedals = new List<Medal>();
	private static List<Medal> unpostedMedals = new List<Medal>();

	public bool debugMode = false;

	void Awake()
	{
		instance = this;
		// A restart reads the medals anew (MedalDatabase.StaticReset): the old ones are dropped.
		unsavedMedals.Clear();
		unpostedMedals.Clear();
		localMedalProgressIdList = new List<int>(PlayerPrefsX.GetIntArray(KEY_LOCAL_MEDAL_PROGRESS));
	}

	void Start()
	{
		SyncLocalMedalProgress();
	}

	/// <summary>
	/// Sends the progress kept while offline, if there is any; the post clears the list once the
	/// server takes it.
	/// </summary>
	public void SyncLocalMedalProgress()
	{
		if (localMedalProgressIdList.Count > 0 && ServerManager.instance != null)
			StartCoroutine(ServerManager.instance.PostLocalMedalProgress());
	}

	#region Checks
	/// <summary>
	/// Counts amount into the medal. save writes it to PlayerPrefs now (otherwise at the end of the
	/// round; a rank reached is always written at once); rankUp posts a rank reached now (otherwise
	/// at the end of the round, or at WriteProgress).
	/// </summary>
	public static void CheckRank(MedalID id, int amount, bool save = false, bool rankUp = false)
	{
		// No medals read (no MedalDatabase in this scene): nothing to count into.
		if (MedalDatabase.medals.Count == 0)
			return;
		Medal m = MedalDatabase.GetMedal(id);
		if (m == null || amount < 0)
			return;

		bool wasObtained = m.isObtained;
		bool rankedUp = m.AddProgress(amount);

		if (rankedUp)
		{
			if (instance != null && instance.debugMode)
				Debug.Log("MedalManager:CheckRank - " + m.name + " reached " + m.currRank);
			MedalDatabase.RecordRankUp(m, !wasObtained);
		}

		if (save || rankedUp)
		{
			m.Write();
			unsavedMedals.Remove(m);
		}
		else if (!unsavedMedals.Contains(m))
		{
			unsavedMedals.Add(m);
		}

		if (rankedUp)
		{
			if (rankUp)
			{
				unpostedMedals.Remove(m);
				PostProgress(m);
			}
			else if (!unpostedMedals.Contains(m))
			{
				unpostedMedals.Add(m);
			}
		}
	}

	public static void CheckMonsterKillingRank(MonsterLiteAI ai)
	{
		if (ai == null)
			return;
		CheckRank(MedalID.MonsterKill_Total, 1);
		CheckRank(MedalID.MonsterKill_OneRound, 1);
	}

	public static void CheckCollectionRank(CollideType type, int amount)
	{
		switch (type)
		{
			case CollideType.Coin:
				CheckRank(MedalID.Coins_Total, amount);
				break;
			case CollideType.Gem:
				CheckRank(MedalID.Gems_Total, amount);
				break;
			case CollideType.Candy:
				CheckRank(MedalID.Candy_Total, amount);
				break;
			case CollideType.Particle:
				CheckRank(MedalID.Particles_Total, amount);
				break;
		}
	}

	public static void CheckCardUpdateRank(bool isGold)
	{
		CheckRank(MedalID.CardsUpgrade_Total, 1, true, true);
		if (isGold)
			CheckRank(MedalID.CardsUpgradeGold_Total, 1, true, true);
	}

	/// <summary>
	/// One more card of its rarity and its colour. Without syncOnline a rank reached waits for
	/// WriteProgress, as a ten-card pack does once all its cards are in.
	/// </summary>
	public static void CheckCardCollectionRank(CardBaseItem baseItem, bool syncOnline = true)
	{
		if (baseItem == null)
			return;
		CheckRank(baseItem.isGold ? MedalID.CardsCollection_Rare : MedalID.CardsCollection_Common, 1, true, syncOnline);
		switch (baseItem.color)
		{
			case CardBaseItem.CardColor.Red:
				CheckRank(MedalID.CardsCollection_Red, 1, true, syncOnline);
				break;
			case CardBaseItem.CardColor.Yellow:
				CheckRank(MedalID.CardsCollection_Yellow, 1, true, syncOnline);
				break;
			case CardBaseItem.CardColor.Green:
				CheckRank(MedalID.CardsCollection_Green, 1, true, syncOnline);
				break;
			case CardBaseItem.CardColor.Blue:
				CheckRank(MedalID.CardsCollection_Blue, 1, true, syncOnline);
				break;
			case CardBaseItem.CardColor.Black:
				CheckRank(MedalID.CardsCollection_Black, 1, true, syncOnline);
				break;
		}
	}
	#endregion

	#region Writing
	/// <summary>
	/// Saves the medal and posts a rank it reached and has not posted yet; in server mode the post
	/// is waited for.
	/// </summary>
	public IEnumerator WriteProgress(MedalID id)
	{
		Medal m = MedalDatabase.GetMedal(id);
		if (m == null)
			yield break;
		m.Write();
		unsavedMedals.Remove(m);
		if (!unpostedMedals.Remove(m))
			yield break;
		if (ServerSettings.SERVER_MODE && ServerManager.instance != null)
			yield return StartCoroutine(ServerManager.instance.PostMedalProgress(m));
		else
			PostProgress(m);
	}

	/// <summary>
	/// End of a round: everything counted is saved and every rank reached is posted.
	/// </summary>
	public void EndGameUpdate()
	{
		foreach (Medal m in unsavedMedals)
			m.Write();
		unsavedMedals.Clear();
		foreach (Medal m in unpostedMedals)
			PostProgress(m);
		unpostedMedals.Clear();
	}

	/// <summary>
	/// Without a server manager (no network part in this scene) the rank waits in the local pool.
	/// </summary>
	private static void PostProgress(Medal m)
	{
		if (ServerManager.instance != null)
			ServerManager.StartPostMedalProgress(m);
		else
			RecordLocalMedalProgress(m);
	}
	#endregion

	#region Local progress pool
	public static void RecordLocalMedalProgress(Medal m)
	{
		if (m == null || localMedalProgressIdList.Contains(m.id))
			return;
		localMedalProgressIdList.Add(m.id);
		PlayerPrefsX.SetIntArray(KEY_LOCAL_MEDAL_PROGRESS, localMedalProgressIdList.ToArray());
	}

	public static void ClearLocalMedalProgress()
	{
		localMedalProgressIdList.Clear();
		PlayerPrefs.DeleteKey(KEY_LOCAL_MEDAL_PROGRESS);
	}
	#endregion
}

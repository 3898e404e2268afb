/*
 * Loads every boss row from a CSV resource into a static list on Awake and tracks the boss being
 * fought. SetActiveBossData picks the row for a name and type. isBossActive is true only while
 * activeBoss is set. EndBossBattle and StaticReset clear this state.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossDatabase : MonoBehaviour 
{
	private const float FLATMODE_DELAY = 4f;
	
	public static BossAI activeBoss;
	public static BossData activeBossData;
	
	public static List<BossData> bosses = new List<BossData>();
	
	private static BossDatabase _instance;
	
	void Awake()
	{
		ReadBossDatabaseCSV();
	}
	
	void ReadBossDatabaseCSV()
	{
		bosses.Clear();
		
		TextAsset txtAsset = Resources.Load("BossDatabase") as TextAsset;
		string[] nonEmptyLines = txtAsset.SplitCsvToRows(true, false);
		
		// Skips both the header row and the last row. Loading stops at the first row whose first
		// cell is empty or contains "#COMMENT", so rows after it are ignored; with 10 rows, only
		// rows 1 to 8 are considered.
		for (int i = 1, max = nonEmptyLines.Length - 1; i < max; i++) 
		{
			// Splits on plain commas, so a cell must not contain a comma.
			string[] data = nonEmptyLines[i].GetStringArrayBy(",");
			
			if(data[0].Contains("#COMMENT") || string.IsNullOrEmpty(data[0])) break;
			
			bosses.Add( new BossData(data) );
		}
	}
	
	public static void EndBossBattle()
	{
		activeBossData = null;
		activeBoss = null;
	}
	
	public static bool isBossActive
	{
		get
		{
			if (activeBoss != null)
			{
				return true;
			}
			
			return false;
		}
	}
	
	public static void SetActiveBossData(string bossName, BossType bossType)
	{		
		//Search for the boss to be fought
		activeBossData = GetBossDataByNameType(bossName, bossType);
		// On a miss, activeBossData stays null and an error names the boss and type.
		if(activeBossData == null)
		{
			Debug.LogError("Boss named " + bossName + " with type " + bossType + " not found on the database!");
			return;
		}
	}
	
	public static void StaticReset()
	{
		activeBossData = null;
		bosses.Clear();
	}
	
	/// <summary>
	/// Looked up lazily with FindObjectOfType on first use, because Awake here never assigns
	/// _instance.
	/// </summary>
	public static BossDatabase instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(BossDatabase)) as BossDatabase;
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Returns the first row whose name and type both match exactly, or null.
	/// </summary>
	public static BossData GetBossDataByNameType(string bossName, BossType bossType)
	{
		foreach(BossData data in bosses)
		{
			if(data.bossName == bossName && data.bossType == bossType)
				return data;
		}
		
		return null;
	}
	
	[ContextMenu("PrintBossData")]
	public void PrintBossData()
	{
		// Reloads the CSV when the list is empty, so the context menu also works before Awake has
		// run.
		if(bosses.Count <= 0) 
		{ 
			ReadBossDatabaseCSV(); 
			
			if(bosses.Count <= 0)
				return;
		}

		
		foreach(BossData data in bosses)
		{
			Debug.Log("***********************");
			Debug.Log("BossName:" + data.bossName);
			Debug.Log("BossType:" + data.bossType);
			Debug.Log("BossBattleTime:" + data.bossBattleTime);
			
			Debug.Log("BossMaxHP:" + data.maxHP);
			Debug.Log("BossHurtHP:" + data.hurtHP);
			Debug.Log("BossBerserkHP:" + data.berserkPercentHP);
			Debug.Log("BossBerserkRate:" + data.berserkRate);
			
			foreach(int val in data.attackDamages)
			{
				Debug.Log("BossAttackDamage:" + val);
			}
			
			Debug.Log("BossCoinSize:" + data.coinRewardSize);
			
			foreach(string sp in data.bossSpells)
			{
				Debug.Log("BossAttackSpell:" + sp);
			} 
		}
	}
}

/*
 * Holds one boss row from the boss CSV. The constructor reads the fields by column index (name,
 * type with optional battle time, HP, berserk settings, attack damages, coin reward size, spells)
 * and turns each into typed values.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossData
{
	//CSV NAMES
	public string bossName;
	public BossType bossType;
	
	public float bossBattleTime;
	
	public int maxHP;
	public int hurtHP;
	
	public float berserkPercentHP;
	public float berserkRate;
	
	public List<int> attackDamages = new List<int>();
	
	public Vector2 coinRewardSize;
	
	public List<string> bossSpells = new List<string>();
	public List<string> loots;
	
	public BossData(string[] rawData)
	{
		bossName = rawData[1];		
		string[] bossTypeSplit = rawData[2].GetStringArrayBy("|");
		// A type cell with no "|" makes a BossBattle. With a "|", it makes a BossEvent, and the
		// second part is the battle time; "Event|90" gives BossEvent with 90.
		if(bossTypeSplit.Length <= 1)
		{
			bossType = BossType.BossBattle;
		}
		else
		{
			bossType = BossType.BossEvent;
			bossBattleTime = bossTypeSplit[1].GetFloat();
		}
		
		maxHP = rawData[3].GetInt();
		hurtHP = rawData[4].GetInt();
		
		// The cell needs two "|"-separated parts, HP percent then rate, such as "0.3|1.5".
		string[] berserkSplit = rawData[5].GetStringArrayBy("|");
		berserkPercentHP = berserkSplit[0].GetFloat();
		berserkRate = berserkSplit[1].GetFloat();
		
		string[] attackDamageSplit = rawData[6].GetStringArrayBy("|");
		if(attackDamageSplit == null) 
		{ 
			 Debug.LogWarning(bossName + " Doesn't have atleast 1 attack damage registered!");
		}
		else
		{
			foreach(string atkDam in attackDamageSplit)
			{
				attackDamages.Add(atkDam.GetInt());
			}
		}
		
		// The reward cell is width "x" height; "5x10" becomes (5, 10).
		string[] coinsSplit = rawData[7].GetStringArrayBy("x"); 		
		coinRewardSize = new Vector2(coinsSplit[0].GetInt(), coinsSplit[1].GetInt());
		
		string[] spellSplit = rawData[8].GetStringArrayBy("|");
		if(spellSplit != null && spellSplit.Length > 0)
		{
			foreach(string str in spellSplit)
			{
				bossSpells.Add(str);
			}
		}
		
	}
}

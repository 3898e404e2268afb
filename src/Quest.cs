/*
 * Models one collect-items quest, built from a server Hashtable or from a saved twelve-entry
 * string array. playerPrefsStringArray writes the same order the array constructor reads. The
 * static stages list holds one quest stage per unlocked planet index, and null marks a planet
 * whose quest is hidden. AssignClearedRandomStages fills or refreshes that list from saved ids,
 * hide timers and the reroll timer, then saves it back through QuestDatabase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Quest
{
	public enum Type
	{
		Stage = 0,
		Endless= 1,
	}
	
	private const string HINT = "Redeemable in shop";
	
	// Info
	public int id;				// quests.quests_id      	| [id]
	public Type type;			// quests.is_endless		
	public float rate;			// quests.chance			=(/100 when read)
	public int monsterID;		// quests.monsters_id		
	
	// Item
	public QuestItem questItem;
	
	// Reward item
	public RewardItem rewardItem;
	
	public int requiredQuestItemsAmount;
	
	
	// Property
	public static List<Stage> stages = new List<Stage>();
	
	public string hint
	{
		get
		{
			return StringHelper.Localize(HINT);
		}
	}
	
	// missionType/localize format eg. Collect_MissionType
	// But always localize Collect for this forever.
	public string missionType_localization
	{
		get
		{
			// missionType is always "Collect", so the key looked up is always
			// "Collect_MissionType".
			return StringHelper.Localize( missionType + "_MissionType" );
		}
	}

	public string missionType
	{
		get
		{
			return "Collect";
		}
	}
	
	public string description
	{
		get
		{
			return StringHelper.Localize("Collect {0} {1}",
				new string[]{"" + requiredQuestItemsAmount, questItem.name});
		}
	}

	/// <summary>
	/// With 50 collected of 200 this gives 0.25. Above 1 means more than required. A required
	/// amount of 0 makes the float division return Infinity or NaN instead of throwing.
	/// </summary>
	public float progress
	{
		get
		{
			return ( (1f * this.collectedQuestItemsAmount) / requiredQuestItemsAmount );
		}
	}
	
	public string progressString
	{
		get
		{
			return "" + this.collectedQuestItemsAmount + " / " + requiredQuestItemsAmount;
		}
	}

	public string progressDescription
	{
		get
		{
			return StringHelper.Localize("Collect {0} {1}",
				new string[]{collectedQuestItemsAmount + "/" + requiredQuestItemsAmount, StringHelper.Localize(questItem.name)});
		}
	}
	
	public Sprite questItemSprite
	{
		get
		{
			return this.questItem.sprite;
		}
	}

	public int collectedQuestItemsAmount
	{
		get
		{
			return this.questItem.amount;
		}
	}

	public ShopItemType rewardType
	{
		get
		{
			return this.rewardItem.prizeType;
		}
	}
	
	public int rewardAmount
	{
		get
		{
			return this.rewardItem.prizeAmount;
		}
	}
	
	
	// Constructor
	
	public Quest(Hashtable ht)
	{
		this.id = CSVHelper.GetInt("" + ht["quests_id"], 0);
		type = 	(Quest.Type)(("" + ht["is_endless"])=="1" ? 1 : 0);
		
		// Server chances are percentages: 30 becomes 0.3. The array constructor reads rate as a
		// float without dividing, because the saved value is already a fraction.
		this.rate = CSVHelper.GetInt("" + ht["chance"],0) / 100f;

		this.monsterID = CSVHelper.GetInt("" + ht["monsters_id"], 0);
		
		this.questItem = new QuestItem(ht);
		
		this.requiredQuestItemsAmount = CSVHelper.GetInt("" + ht["quest_items_amount"], 0);
		
		this.rewardItem = new RewardItem(
			(ShopItemType)CSVHelper.GetInt("" + ht["reward_shop_items_id"], 0),
			CSVHelper.GetInt("" + ht["reward_amount"], 0),
			CSVHelper.GetInt("" + ht["reward_target_id"], 0)
			);
	}
	
	public Quest(string[] data)
	{
		this.id = CSVHelper.GetInt("" + data[0], 0);
		// Index order: 0 id, 1 type, 2 rate, 3 monster, 4 required amount, 5–7 reward type, amount
		// and target, 8–11 quest item id, name, texture file and collected amount.
		this.type = (("" + data[1]) == "1" ? Type.Endless : Type.Stage);
		this.rate = CSVHelper.GetFloat("" + data[2], 0.0f);
		this.monsterID = CSVHelper.GetInt("" + data[3], 0);

		this.requiredQuestItemsAmount = CSVHelper.GetInt("" + data[4], 0);
		this.rewardItem = new RewardItem(
			(ShopItemType)CSVHelper.GetInt("" + data[5], 0),
			CSVHelper.GetInt("" + data[6], 0),
			CSVHelper.GetInt("" + data[7], 0)
		);
		this.questItem = new QuestItem(new string[]{data[8],data[9],data[10],data[11]});
	}

	public static Quest GetDefaultEndlessQuest()
	{
		// Fallback endless quest, laid out in the same twelve-entry order as
		// playerPrefsStringArray, with 200 items required.
		string[] data = new string[]{"1","1","0.3","0","200","2","1","42",
			"1", StringHelper.Localize("Golden Feather"), "golden_feather","0"};
		
		return new Quest(data);
	}

	// Methods
	//
	public void AssignClearedRandomStages()
	{
		int numUnlockedPlanet = PlanetController.instance.unlockedPlanets.Count;

		if(QuestDatabase.instance.debugMode)
			Debug.Log("Quest:AssignClearedRandomStages - AssignRandomStages.");
		
		// When stage quests cannot be activated, the stage list is left untouched and nothing is
		// saved.
		if(!QuestManager.canActivateStageQuest)
		{
			// don't collect items but don't unlock this quest too.
			return;
		}

		// This branch runs once per QuestManager instance because hasLoadQuestStage is set at its
		// end. It appends to stages without clearing it first.
		if (QuestManager.instance != null && !QuestManager.instance.hasLoadQuestStage)
        {
			List<Vector3> stageList = new List<Vector3>();
			stageList = QuestDatabase.ReadStage();
			if(QuestDatabase.instance.debugMode)
				Debug.Log(string.Format("Quest:AssignClearedRandomStages - Read last assigned stages (Total:{0})", stageList.Count));
			
			// Reading isTimeToChangeStages records a new timestamp whenever it returns true, so it
			// restarts the five-hour reroll timer.
			if(QuestDatabase.isTimeToChangeStages != true && stageList.Count != 0)
			{
				for(int i = 0; i < stageList.Count; ++i)
				{
					// QUEST HIDE SYSTEM 
					if(!QuestDatabase.IsQuestHideAtIndexAt(i))
					{
						// A saved id of zero is what RecordStage writes for a null stage, so it is
						// treated as needing a fresh random stage.
						if(stageList[i] == Vector3.zero) // no id. The quest is new.
						{
							stages.Add(StageManager.GetRandomCleardStageInPlanet(i));
						}
						else
						{
							stages.Add(StageDatabase.GetStage(stageList[i]));
						}
					}
					else // Quest is in hide mode.
					{
						if(QuestDatabase.IsTimeToActiveQuest(i))
						{
							stages.Add(StageManager.GetRandomCleardStageInPlanet(i));
							QuestDatabase.DeleteQuestHideRecordAtIndexAt(i);
						}
						else
						{
							// The null keeps the list aligned with planet indexes, so index i
							// always refers to planet i.
							stages.Add(null);
						}
					}
					//
					if(QuestDatabase.instance.debugMode)
					{
						if(stages[i] != null)
							Debug.Log(string.Format("Quest:AssignClearedRandomStages - Attached quest on planet#{0} as: " + stages[i].id, i));
						else
							Debug.Log(string.Format("Quest:AssignClearedRandomStages - Attached quest on planet#{0} as: null", i));
						
					}

				}
			}
			else // Random at first init.
			{
				for(int i = 0; i < numUnlockedPlanet; ++i)
				{
					stages.Add(StageManager.GetRandomCleardStageInPlanet(i));
				}
			}
			
			QuestManager.instance.hasLoadQuestStage = true;
		}
		else if(QuestManager.instance != null)
		{
			// Reroll stages.
			if(QuestDatabase.isTimeToChangeStages || StageManager.isLatestCleardStageActivateStageQuest)
			{
				stages.Clear();
				for(int i = 0; i < numUnlockedPlanet; ++i)
				{
					stages.Add(StageManager.GetRandomCleardStageInPlanet(i));
				}				
			}
			else if(stages.Count < numUnlockedPlanet) // If unlock new planet.
			{
				CheckHideQuestStageAndAssigneNewStage();
				// Only planets beyond the current count get new stages; existing entries are kept.
				for(int i = stages.Count; i < numUnlockedPlanet; ++i)
				{
					stages.Add(StageManager.GetRandomCleardStageInPlanet(i));
				}
			}
			else
			{
				CheckHideQuestStageAndAssigneNewStage();		
			}
		}
        // Write to PlayerPrefs.
		if(stages.Count != 0)
		{
			QuestDatabase.RecordStage(stages);
			if(QuestManager.instance.debugMode)
				Debug.Log(string.Format("Quest:AssignClearedRandomStages - Record stages total: {0}",stages.Count));
		}
	}
	
	// QUEST HIDE SYSTEM 
	private void CheckHideQuestStageAndAssigneNewStage()
	{
		// A hidden slot whose hour has passed gets a new random cleared stage, and its hide record
		// is removed. A slot still in hiding keeps its current value.
		for(int i = 0; i < stages.Count; ++i)
		{
			if(QuestDatabase.IsQuestHideAtIndexAt(i))
			{
				if(QuestDatabase.IsTimeToActiveQuest(i))
				{
					stages[i] = StageManager.GetRandomCleardStageInPlanet(i);
					QuestDatabase.DeleteQuestHideRecordAtIndexAt(i);
					continue;
				}
				else
				{
					if(QuestManager.instance.debugMode)
						Debug.Log(string.Format("Quest:CheckHideQuestStageAndAssigneNewStage. Quest index {0} is in hiding.",i));
					continue;
				}
			}
		}
	}
	
	public void DoRedeem()
	{
		// Collected items above the requirement carry over. For example, 250 collected with 200
		// required leaves 50.
		questItem.amount -= requiredQuestItemsAmount;
	}

	public string[] playerPrefsStringArray
	{
		get
		{
			return new string[]{
				"" + id,
				"" + (int)type,
				"" + rate,
				"" + monsterID,
				"" + requiredQuestItemsAmount,
				"" + (int)rewardItem.prizeType,
				"" + rewardItem.prizeAmount,
				"" + rewardItem.prizeTargetId,
				"" + questItem.id,
				questItem.name,
				questItem.textureFileName,
				"" + collectedQuestItemsAmount
			};
		}
	}
	
	public override string ToString()
	{
		return string.Format ("[Quest: id={0}, type={1}, rate={2}, monsterID={3}, questItem={4}, questItemsAmount={5}, rewardItem={6}]", id, type, rate, monsterID, questItem, requiredQuestItemsAmount, rewardItem);
	}

}

/*
 * Builds one mission definition from a grid position and a data string. Column y picks a
 * "Type_Object" entry from a fixed task table. The data string can replace the object and supplies
 * the difficulty. The type then selects the handler class and the icon sprite name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Mission
{
	public int idx;
	public int idy;
	/// <summary>
	/// Has 21 entries, so y must be 0 to 20. Each entry splits at its underscore; for example,
	/// "Event_Money Rain" gives type Event and object "Money Rain".
	/// </summary>
	private static readonly string[] TASKS = new string[]{"Collect_Particle","Jump_Chick","Run_Distance","Kill_Enemy",
		"Collect_Candy","Jump_Cow","Kill_Enemy","Score_Point",
		"Destroy_Props","Kill_Enemy","Jump_Bullet","Event_Money Rain",
		"Collect_LifeBottle","NoKill_Distance","Love_Letter","Event_Survival", 
		"Collect_ParticleInBH", "Card_Usage", "Kill_Enemy", "Event_Rainbow",
		"Collect_Coin"
		};
	public string missionType;
	public string missionObject;
	public int difficulty;
	public bool completed;
	public Type handlerType;
	public string spriteName;

	private static Dictionary<string,int> xl;
	
	public Mission(int x, int y, string data)
	{
		idx = x;
		idy = y;
		string task = TASKS[y];
		string[] typeAndObject = task.Split(char.Parse("_"));
		missionType = typeAndObject[0];
		missionObject = typeAndObject[1];

		int diff;
		// Accepts three formats. "Zombie,30" sets object Zombie and difficulty 30. A plain integer
		// such as "50" keeps the table object with difficulty 50. Any other text becomes the
		// object, with difficulty -1.
		if (data.Contains(","))
		{
			var missionParts = data.Split(char.Parse(","));
			missionObject = missionParts[0];
			difficulty = int.Parse(missionParts[1]);
		}
		else if (!int.TryParse(data, out diff))
		{
			difficulty = -1;
			missionObject = data;

			// Only a warning; the mission is still built with a lower-case target.
			if (!Char.IsUpper(data[0]))
				Debug.LogWarning("Mission \"" + missionType + "\"'s target is not in upper case, this may break the daily mission checking");
		}
		else
		{
			difficulty = diff;
		}


		
		// Kill sprites are chosen by substring in a fixed order, so "Fat" wins over "Cow" when
		// both appear. Any other love object is collected under the name "Love Letter", and only
		// "LoveLetter-Send" gets the send handler. An unknown type logs an error and leaves
		// handlerType and the sprite name null.
		switch (missionType)
		{
			case "Kill":
				handlerType = typeof(KillMissionHandler);
				if (missionObject.Contains("Fat"))
				{
					spriteName = "kill_fat_chick";
				}
				else if (missionObject.Contains("Cow"))
				{
					spriteName = "kill_cow";
				}
				else if (missionObject.Contains("Soldier"))
				{
					spriteName = "kill_soldier";
				}
				else if (missionObject.Contains("Zombie"))
				{
					spriteName = "kill_zombie";
				}
				else
					spriteName = "kill_chick";
				break;
			case "Collect":
				handlerType = typeof(CollectMissionHandler);
				if (missionObject.Contains("Particle"))
				{
					spriteName = "collect_particles";
				}
				else
				{
					spriteName = "collect";
				}
				break;
			case "Run":
				handlerType = typeof(RunDistanceMissionHandler);
				spriteName = "run";
				break;
			case "Event":
				handlerType = typeof(EventMissionHandler);
				spriteName = "survive";
				break;
			case "NoKill":
				handlerType = typeof(NoKillMissionHandler);
				spriteName = "no_kill";
				break;
			case "Score":
				handlerType = typeof(ScoreMissionHandler);
				spriteName = "score";
				break;
			case "Jump":
				handlerType = typeof(JumpKillMissionHandler);
				spriteName = "jump_on";
				break;
			case "Die":
				handlerType = typeof(DieAtMissionHandler);
				spriteName = "die";
				break;
			case "Shark":
				handlerType = typeof(SharkMissionHandler);
				spriteName = "survive";
				break;
			case "Card":
				handlerType = typeof(CardMissionHandler);
				spriteName = "skills";
				break;
			case "Love":
				if (missionObject == "LoveLetter-Send")
				{
					handlerType = typeof(LoveLetterMissionHandler);
				}
				else
				{
					handlerType = typeof(CollectMissionHandler);
					missionObject = "Love Letter";
				}
				spriteName = "romance";
				break;
			case "Reach":
				handlerType = typeof(ReachLevelMissionHandler);
				spriteName = "to_level";
				break;
			case "Destroy":
				handlerType = typeof(DestroyPropsMissionHandler);
				spriteName = "destroy_props";
				break;
			default:
				Debug.LogError("No such MissionHandler existed - " + missionType);
				break;
		}

		// Prefixes the chosen name: "run" becomes "missions_run". A null name yields just
		// "missions_", since concatenating null adds nothing.
		spriteName = "missions_" + spriteName;
	}
	
	public static Sprite iconGoldenFeather { get { return AssetBundleManager.LoadSprite("missions_Feather", true); } }
	public Sprite iconSprite { get { return AssetBundleManager.LoadSprite(spriteName, true); } }
	/// <summary>
	/// Built from missionObject on each access.
	/// </summary>
	public string missionObjectLower { get { return missionObject.ToLower(); } }

	public override string ToString()
	{
		return string.Format("[Mission: missionType={0}, missionObject={1}, difficulty={2}]", missionType, missionObject, difficulty);
	}
}

using UnityEngine;

public class CollectMissionHandler : MissionHandler
{
	/*
	 * Collect missions (display as : Collect ( ) items.)
	 * The mission object names a collide type: "Particle(s)", "Coin(s)", "Love Letter", "Candy",
	 * "Gem", "Life Bottle" / "Milk". Spaces, case and a plural s do not matter. An object ending
	 * in "InBH" (e.g. "ParticleInBH") only counts what is collected inside a blackhole.
	 */
	protected override void Init()
	{
		base.Init();
		myKeyword = MissionExcuteKeyword.CollectItems;
	}

	public override string GetDescriptionOrCompletedBrief(string numStr)
	{
		return StringHelper.Localize("Collect {0} {1}", numStr, StringHelper.LocalizePlural(mission.missionObject, mission.difficulty));
	}

	public override void DoMission(MissionExcuteKeyword key, CollideType cType)
	{
		if (IsMissionObject(cType))
		{
			progress++;
			UpdateProgressText();
			CheckCompleted();
		}
	}

	private bool IsMissionObject(CollideType cType)
	{
		string target = mission.missionObject.Replace(" ", string.Empty).ToLower();
		if (target.EndsWith("inbh"))
		{
			if (!MainCharacter.bc.isInBlackhole)
			{
				return false;
			}
			target = target.Substring(0, target.Length - 4);
		}
		target = Normalize(target);
		if (target == "milk" || target == "milkbottle")
		{
			target = "lifebottle";
		}
		return target == Normalize(cType.ToString());
	}

	private static string Normalize(string s)
	{
		s = s.Replace(" ", string.Empty).ToLower();
		if (s.Length > 1 && s.EndsWith("s"))
		{
			s = s.Substring(0, s.Length - 1);
		}
		return s;
	}
}

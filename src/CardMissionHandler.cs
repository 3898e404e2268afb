using UnityEngine;

public class CardMissionHandler : MissionHandler
{
	/*
	 * Card missions (display as : Card ( ) Use.)
	 * The mission object is a CardMissionObject name ("Use" or "Usage", "BuyNormal",
	 * "UpgradeOneCardTo", ...) or a card's name, which counts the uses of that card.
	 * UpgradeOneCardTo counts the highest level a card was raised to; buys count the cards bought;
	 * the others count one per event.
	 */
	protected override void Init()
	{
		base.Init();
		myKeyword = MissionExcuteKeyword.CardMission;
	}

	public override string GetDescriptionOrCompletedBrief(string numStr)
	{
		CardMissionObject target;
		if (GetTarget(out target) && target == CardMissionObject.Use)
		{
			return StringHelper.Localize("Use {0} {1}", numStr, StringHelper.LocalizePlural("Card", mission.difficulty));
		}
		return base.GetDescriptionOrCompletedBrief(numStr);
	}

	private bool GetTarget(out CardMissionObject target)
	{
		if (mission.missionObject == "Usage")
		{
			target = CardMissionObject.Use;
			return true;
		}
		return System.Enum.TryParse<CardMissionObject>(mission.missionObject, true, out target);
	}

	public override void DoMission(MissionExcuteKeyword key, CardMissionObject cardMissionObject, int toLevelNum = 0, string cardName = null)
	{
		CardMissionObject target;
		if (!GetTarget(out target))
		{
			// A card's name: its uses count.
			if (cardMissionObject != CardMissionObject.Use || cardName != mission.missionObject)
			{
				return;
			}
			progress++;
		}
		else if (target != cardMissionObject)
		{
			return;
		}
		else if (target == CardMissionObject.UpgradeOneCardTo)
		{
			if (toLevelNum <= progress)
			{
				return;
			}
			progress = toLevelNum;
		}
		else if (target == CardMissionObject.BuyNormal || target == CardMissionObject.BuyGold)
		{
			progress += Mathf.Max(1, toLevelNum);
		}
		else
		{
			progress++;
		}
		UpdateProgressText();
		CheckCompleted();
	}
}

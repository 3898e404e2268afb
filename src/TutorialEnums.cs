/*
 * Three tutorial enums, each starting with NONE at zero, so an unset field reads as NONE.
 */
using UnityEngine;

public enum TutorialTriggerEvent
{
    NONE,

	UICardDetail_Hide,
	UICardDetail_Show,
	
	UIConfirm_Show,
	UIConfirm_Hide,
	
	Collect_Lottery_Prize,

	UIItemUpgrade_Hide,
	
	StartTriggeer_WorldSwitch_Done,
	StartTrigger_CardUpgradeAnimation_Done,
	StartTrigger_ShowEndlessMode_Done,
	StartTrigger_EndingPanelButtons_Show,
}

public enum TutorialCarryMessage
{
    NONE,

	MSG_ForbidChangePlanetRightToLeft,
	MSG_ForbidChangePlanetLeftToRight
}

public enum TutorialEndTriggerEvent
{
	NONE,
	Collect_Money,
	/// <summary>
	/// Collect_Lottery_Prize is 2 here but 5 in TutorialTriggerEvent, so casting between the two
	/// enums changes its meaning.
	/// </summary>
	Collect_Lottery_Prize,
	Start_Lottery_Prize,
	ChangeName_Done,
	EndTrigger_WorldSwitch_Done
}

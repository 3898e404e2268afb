/*
 * Two enums of mission keywords, each numbered from zero in declaration order.
 */
using UnityEngine;

public enum MissionExcuteKeyword
{
    KillTarget,
    KillTargetInRow,
    KilledBy,

    JumpCounter,
    BuyItem,
    KillTargetByCard,
    CollectItems,
    Action,
    CardMission,
    GameEvent,
    OpenShoppingBag,
    ScoreLastNumber,
    PlayLottery,
	RunDistance,
    NoHurtRundistance,
    DieDistance,
    VisitedLocation,
    /// <summary>
    /// None is last, at value 17 rather than zero, so the default is KillTarget.
    /// </summary>
    None
}

public	enum MissionResetKeyword
{
    NONE,
    GetHurt,
}

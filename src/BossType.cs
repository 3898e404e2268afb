/*
 * Two boss kinds; BossEvent is zero and therefore the default value.
 */
using UnityEngine;
public enum BossType{
	BossEvent,
	BossBattle
}

/*
 * Twenty-one collision categories numbered from zero; Undefine is zero, so an unset value reads as
 * Undefine.
 */
using UnityEngine;

public enum CollideType{
	Undefine,
    Enemy,
    EnemyDamage,
    Bullet,
    Coin,
    Candy,
    Particle,
    Blackhole,
    LoveLetter,
    LifeBottle,
    Portal,
    Happilon,
    Landmine,
    QuestItem,
    Prop,
    Boss,
    Vehicle,
    Phenomenon,
    Warning,
    Gem,
	Friend,
}

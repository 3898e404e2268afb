/*
 * Eight monster kinds; Land is zero and therefore the default value.
 */
using UnityEngine;

public enum MonsterType{
	Land,
	Air,
	Giant,
	Bounce,
	Float,
	Torret,
	Cow,
	Super,
}

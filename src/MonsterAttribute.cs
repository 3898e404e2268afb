/*
 * Six monster attributes; Normal is zero, followed by White, Black, Red, Green and Blue.
 */
using UnityEngine;

public enum MonsterAttribute{
	Normal,
	
	White,
	Black,
	
	Red,
	Green,
	Blue,
}

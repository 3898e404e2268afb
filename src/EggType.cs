/*
 * Two egg kinds: Common is zero and Rare is one.
 */
using UnityEngine;

public enum EggType {
	
	Common,
	Rare,
}

/*
 * Epic is zero, so the default value is Epic, not Common.
 */
using UnityEngine;

public enum PetRarity{
	Epic,
	Rare,
	Common,
}

/*
 * Summon skill that gives IceShieldsx2 as the name of its prefab.
 */
using UnityEngine;

public class IceShieldsx2 : Summon {

	protected override string prefabName {
		get {
			return "IceShieldsx2";
		}
	}
}

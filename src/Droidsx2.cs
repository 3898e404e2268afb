/*
 * Summon skill that gives Droidsx2 as the name of its prefab.
 */
using UnityEngine;

public class Droidsx2 : Summon {

	protected override string prefabName {
		get {
			return "Droidsx2";
		}
	}
}

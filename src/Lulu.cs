/*
 * A PetSkill whose only difference from its base is the prefab name Lulu.
 */
using UnityEngine;

public class Lulu : PetSkill {

	protected override string prefabName {
		get {
			return "Lulu";
		}
	}
}

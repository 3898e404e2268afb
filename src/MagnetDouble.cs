/*
 * Magnet variant with multiplier 2. prefabName is set before base.Awake, which loads the prefab,
 * and the disable list is replaced after base.Awake writes its own.
 */
using UnityEngine;

public class MagnetDouble : Magnet {
	
	public override string[] spawnedPrefabs {
        get {
            return new string[] { "MagnetDouble" };
        }
    }

	protected override void Awake() 
	{
		prefabName = "MagnetDouble";
		base.Awake();

		disableSkillsOnCasting  = new string[] {
			"InvisibleHat",
			"Magnet",
			"MagnetTriple"
		};
		particleMultiplier = 2;
	}
}

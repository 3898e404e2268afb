/*
 * Magnet variant with multiplier 3. prefabName is set before base.Awake, which loads the prefab,
 * and the disable list is replaced after base.Awake writes its own.
 */
using UnityEngine;

public class MagnetTriple : Magnet {
	
	public override string[] spawnedPrefabs {
        get {
            return new string[] { "MagnetTriple" };
        }
    }

	protected override void Awake() 
	{
		prefabName = "MagnetTriple";
		base.Awake();

		disableSkillsOnCasting  = new string[] {
			"InvisibleHat",
			"MagnetDouble",
			"Magnet"
		};
		particleMultiplier = 3;
	}
}

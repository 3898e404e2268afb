/*
 * Supplies the SummonOnEnemy base with the prefab name LucifersHall and turns doUpdateSkillDamage
 * on in Awake.
 */
using UnityEngine;

public class LucifersHall : SummonOnEnemy {

	protected override string prefabName {
		get {
			return "LucifersHall";
		}
	}

	void Awake() {
		doUpdateSkillDamage = true;
	}
}

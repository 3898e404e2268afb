/*
 * Looting pet offset 20 units left of the character on the ethereal layer. Each cast grows it by a
 * fifth per card level and sets loot duration to 4 / (level + 1) before the base cast runs.
 */
using UnityEngine;

public class Shelley : PetSkill {

	protected override string prefabName {
		get {
			return "Shelley";
		}
	}

	void Awake() {
		posShiftX = -20;
		base.Awake();
		petGO.layer = LayerCacher.etheralLayer;
		petAI.canLoot = true;
	}

	protected override void DoSkill() {
		petGO.transform.localScale *= (1 + cardLevel / 5.0f) * scaleMultiplier;
		lootDuration = 4.0f / (cardLevel + 1);
		base.DoSkill();
	}
}

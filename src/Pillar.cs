/*
 * Summons fire pillars on an enemy: one at once, then one more every 0.1 seconds for each three
 * card levels, so level 6 casts three in total.
 */
using UnityEngine;
using System.Collections;

public class Pillar : SummonOnEnemy {
	protected override string prefabName {
		get {
			return "FirePillar";
		}
	}

	protected override void DoSkill() {
		StartCoroutine(DoMultipleSkill());
	}

	IEnumerator DoMultipleSkill() {
		base.DoSkill();
		for (int i = 0; i < cardLevel / 3; i++) {
			yield return new WaitForSeconds(.1f);
			base.DoSkill();
		}
	}
	
	protected void Awake() {
		poolName = "Objects";
		putDust = false;
		isShock = true;
		doUpdateSkillDamage = true;
	}
}

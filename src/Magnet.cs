/*
 * Shows a magnet attachment on the character's headwear for the skill's duration and raises the
 * score system's particle multiplier while it lasts. Awake builds the hidden attachment once.
 * DoSkill runs a coroutine that shows it and swaps in the multiplier only if it is higher. After
 * skillDuration, Reset hides the attachment and restores the saved value.
 */
using UnityEngine;
using System.Collections;

public class Magnet : Skill {

	protected GameObject magnetGO;
	protected ScoreSystem ss;

	protected int oriParticleMultiplier;
	protected int particleMultiplier;

	protected string prefabName = "Magnet";
	
	private Sprite iconSprite;

	public override string[] spawnedPrefabs {
        get {
            return new string[] { "Magnet" };
        }
    }

	protected virtual void Awake() {
		allowSameSkill = false;
		disableSkillsOnCasting  = new string[] {
			"InvisibleHat",
			"MagnetDouble",
			"MagnetTriple"
		};

		magnetGO = NGUITools.AddChild(ClothingChanger.instance.headwearSR.gameObject, AssetBundleManager.LoadSkill(prefabName, true));
		magnetGO.SetActive(false);

		ss = MainCharacter.ss;
		particleMultiplier = 1;
		oriParticleMultiplier = 0;
	}

	protected override void DoSkill() {
		StartCoroutine( DoMagnet() );
	}

	IEnumerator DoMagnet() {

		magnetGO.SetActive(true);
		// The multiplier is only ever raised: with particleMultiplier 1 and a current value of 1,
		// nothing is saved on a first cast, so oriParticleMultiplier stays 0.
		if (particleMultiplier > ss.particleMultipiler) {
			oriParticleMultiplier = ss.particleMultipiler;
			ss.particleMultipiler = particleMultiplier;
		}

		yield return new WaitForSeconds(skillDuration);

		Reset();
	}

	protected override void Reset() {
		if (magnetGO != null) {
			magnetGO.SetActive(false);
		}

		// Zero means no value was swapped in, so the score system is left alone.
		if (oriParticleMultiplier != 0) {
			ss.particleMultipiler = oriParticleMultiplier;
		}

		base.Reset();
	}

	void OnDestroy() {
		Destroy(magnetGO);
	}
}

/*
 * Active skill that temporarily boosts every spawned pet. It doubles each pet's scale, raises
 * eating pets' digest capacity and shortens looting pets' loot duration, then reverses these after
 * skillDuration. It starts disabled and is switched on by pet skills. Pressing it when no pet card
 * is in the deck shows a warning instead of casting.
 */
using UnityEngine;
using iutil;
using System.Collections;
using System.Collections.Generic;

public class Photosynthesis : Skill
{
	List<string> targetSkills = new List<string>() {
		"Lulu",
		"Shelley",
		"GrownLulu"
	};

	private bool hasTargetSkill;

	private const string NO_PET_WARNING = "Not pet skill found";

	private void Awake() 
	{
		allowSameSkill = false;
	}

	protected override void OnPress(bool isPressed)
	{
		// Only the press-down event is handled; releases are ignored.
		if (!isPressed) {
			return;
		}
		if (!hasTargetSkill) {
			DoWarning();
			return;
		}
		base.OnPress(isPressed);
	}

	protected override void DoSkill()
	{
		foreach (PetAI petAI in PetAI.spawnedPets) {
			StartCoroutine(DoPhotosynthesis(petAI));
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		isEnabled = false;
		// The deck is checked once, at initialization, so the warning reflects the cards present
		// then.
		hasTargetSkill = CheckTargetSkill();
		if (!hasTargetSkill) {
			disableWarning = StringHelper.Localize(NO_PET_WARNING);
		}
		if (SkillManager.instance.debugMode) {
			Debug.Log(string.Format("Photosynthesis::Initialize() >> isEnalbed: {0}, hasTargetSkill: {1}", isEnabled, hasTargetSkill));	
		}
	}

	private IEnumerator DoPhotosynthesis(PetAI petAI)
	{
		Transform petTrans = petAI.transform;
		if (petTrans == null) {
			yield break;
		}
		petTrans.localScale *= 2.0f;
		if (petAI.canEat) {
			// The boost is floor(1500 × (multiplier × level + 1)), so multiplier 0.2 at level 5
			// gives 3000. The same amount is passed to the reverse call after the wait.
			petAI.DoubleDigestCap(Mathf.FloorToInt(1500f * (item.baseItem.upgradeEffectMultiplier * item.level + 1f)));
			if (SkillManager.instance.debugMode) {
				Debug.Log("Photosynthesis:DoPhotosynthesis - petAI digestCap now: " + petAI.digestCapacity);
			}
		} 
		
		if (petAI.canLoot) {
			// Loot duration is divided by 2 plus the multiplier and multiplied back by the same
			// factor after the wait. A multiplier of 0.1 divides it by 2.1.
			petAI.lootDuration /= 2.0f + item.baseItem.upgradeEffectMultiplier;
			if (SkillManager.instance.debugMode) {
				Debug.Log("Photosynthesis:DoPhotosynthesis - petAI lootDuration now: " + petAI.lootDuration);
			}
		}
		
		FxAnimation.PutExplosion(petTrans.localPosition + new Vector3(5, 10, 0), Vector3.one * 40);

		yield return new WaitForSeconds(skillDuration);
		
		petAI.ResetScale();

		if (petAI.canEat) {
			petAI.ReverseDoubleDigestCap(Mathf.FloorToInt(1500f * (item.baseItem.upgradeEffectMultiplier * item.level + 1f)));
			if (SkillManager.instance.debugMode) {
				Debug.Log("Photosynthesis:DoPhotosynthesis - petAI digestCap now: " + petAI.digestCapacity);
			}
		} 
		
		if (petAI.canLoot) {
			petAI.lootDuration *= 2.0f + item.baseItem.upgradeEffectMultiplier;
			if (SkillManager.instance.debugMode) {
				Debug.Log("Photosynthesis:DoPhotosynthesis - petAI lootDuration now: " + petAI.lootDuration);
			}
		}
		FxAnimation.PutExplosion(petTrans.localPosition + new Vector3(5, 10, 0), Vector3.one * 30);
	}

	/// <summary>
	/// Returns true as soon as any non-null card names one of the skills in targetSkills. Cards
	/// with an empty skill name are skipped.
	/// </summary>
	private bool CheckTargetSkill() {
		for (int i = 0; i < SkillManager.skillCards.Count; i++) {

			CardGameItem item = SkillManager.skillCards[i];
			if (item == null) {
				continue;
			}

			string skillName = item.baseItem.skill;
			if (string.IsNullOrEmpty(skillName)) {
				continue;
			}

			if (targetSkills.Contains(skillName)) {
				return true;
			}
		}

		return false;
	}

	protected override void Reset()
	{
		// If reset mid-cast, each pet's scale is halved, a flat 1500 is passed to
		// ReverseDoubleDigestCap, and loot duration is doubled.
		if (isCasting && PetAI.spawnedPets.Count > 0) {
			foreach (PetAI petAI in PetAI.spawnedPets) {
				petAI.transform.localScale /= 2.0f;
				if (petAI.canEat) {
					petAI.ReverseDoubleDigestCap(1500);	
				} 
				if (petAI.canLoot) {
					petAI.lootDuration *= 2.0f;
				}
			}
		}

		base.Reset();
	}

	public override string GetBonusValueString ()
	{
		int res = Mathf.FloorToInt(1500f * (item.baseItem.upgradeEffectMultiplier * item.level + 1f));
		return res.ToString();
	}
}

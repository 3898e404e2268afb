/*
 * Base for skills that spawn a pet which runs beside the character. Awake builds one hidden pet
 * object per skill, links its PetAI back to this skill and copies the audio and loot settings.
 * DoSkill activates and places the pet, and sets its digest capacity or loot speed from the effect
 * value. It then disables the skill until ReEnable is called. Photosynthesis is switched on while
 * a pet is out and switched off when at most one spawned pet remains.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class PetSkill : Skill {

	public PetAI petAI;

	protected GameObject petGO;
	public float scaleMultiplier = 1.0f;
	public int digestCapacity = 800;
	protected int posShiftX = 30;
	protected float lootDuration = 2;

	protected AudioManager.GamingSoundEffect eatAudio;
	protected AudioManager.GamingSoundEffect walkAudio;
	protected AudioManager.GamingSoundEffect spawnAudio;
	protected AudioManager.GamingSoundEffect despawnAudio;
	
	private static int numPets = 0;

	protected abstract string prefabName { get; }

	protected void Awake() {
		petGO = NGUITools.AddChild(null, AssetBundleManager.LoadSkill(prefabName, true));
		petGO.SetActive(false);
		petGO.name = GetType().ToString();

		foreach (SpriteRenderer sr in petGO.GetComponentsInChildren<SpriteRenderer>(true)) {
			// Each new pet's sprites are drawn 100 sorting orders above the previous one's, so the
			// third pet created adds 200. numPets is static and shared by all pet skills.
			sr.sortingOrder += 100 * numPets;
		}
		numPets++;

		petAI = petGO.GetComponent<PetAI>();
		petAI.petSkill = this;

		petAI.lootDuration = lootDuration;
		petAI.eatAudio = this.eatAudio;
		petAI.walkAudio = this.walkAudio;
		petAI.despawnAudio = this.despawnAudio;
		petAI.spawnAudio = this.spawnAudio;

		SetInitScale();
	}

	protected override void DoSkill() {
		base.DoSkill();
		isCasting = true;

		// Lifespan grows with card level, so level 2 gives 5.
		petAI.lifeSpan = cardLevel + 3;

		if (petGO.activeSelf) {
			petAI.OnEnable();
		} else {
			petGO.SetActive(true);
		}

		Transform petTrans = petGO.transform;
		petTrans.position = new Vector3(MainCharacter.tf.position.x + posShiftX, MainCharacter.tf.position.y + 12, 0);
		// Eating pets scale digest capacity by the effect value (800 × 1.5 = 1200). Looting pets
		// instead have loot duration shortened by it.
		if (!petAI.canLoot) {
			petAI.digestCapacity = Mathf.RoundToInt(digestCapacity * effectValue);	
		} else {
			petAI.lootDuration = lootDuration - effectValue;	
		}
		
		petAI.ResetScale();

		int numSameSideSkill = 0;
		foreach (PetAI pet in PetAI.spawnedPets) {
			if (Mathf.Sign(posShiftX) == Mathf.Sign(pet.posShiftX)) {
				numSameSideSkill++;
			}
		}
		// Pets on the same side are pushed 10 units further out per matching spawned pet, so two
		// matches turn a base shift of 30 into 50.
		petAI.posShiftX = posShiftX + (int) Mathf.Sign(posShiftX) * 10 * numSameSideSkill;
		// The land height under that spot is kept as posShiftY and added to the pet's position so
		// it starts at ground level.
		petAI.posShiftY = LandsGenerator.GetLandHeight(MainCharacter.tf.position.x + posShiftX);
		petGO.transform.position += Vector3.up * petAI.posShiftY;
		
		petAI.state = PetAI.State.Running;
		petAI.ToggleFollowTarget(MainCharacter.bc.isInBlackhole);
		// The pet starts moving at the character's buffed walking speed, with gravity off.
		petAI.myRigidbody.velocity = Vector3.right * MainCharacter.bc.walkSpeedBuffed;
		petAI.myRigidbody.useGravity = false;

		FxAnimation.PutExplosion(petGO.transform.position + Vector3.right * 5, Vector3.one * 30);

		// disable pet skill for it's always on skill
		isEnabled = false;
		ToggleSkills(true, new List<string>() {
			"Photosynthesis",
		});
	}

	public void ReEnable() {
		isEnabled = true;
		isCasting = false;

		// disable photosynthesis when all pets are dead
		if (PetAI.spawnedPets.Count <= 1) {
			ToggleSkills(false, new List<string>() {
				"Photosynthesis",
			});
		}

		if (SkillManager.instance.debugMode) {
			Debug.Log("PetSkill::ReEnable() >> skill: " + item.name + " isEnabled: " + isEnabled);	
		}
	}

	protected override void Reset()
	{
		if (petGO != null) {
			// A pet that is out, or whose skill is still marked as casting, is killed before the
			// flag is cleared.
			if (petGO.activeSelf || isCasting) {
				petAI.DoDie();
			}
			isCasting = false;
		}

		if (PetAI.spawnedPets.Count <= 1) {
			ToggleSkills(false, new List<string>() {
				"Photosynthesis",
			});
		}
		
		base.Reset();
	}

	protected override float GetEffectValue()
	{
		// For Shelley the effect is a reduction subtracted from loot duration, so it has no 1.0
		// base. With multiplier 0.1 at level 2 it gives 0.2, while other pets get 1.2 as a
		// multiplier.
		if (this is Shelley) {
			return item.level * item.baseItem.upgradeEffectMultiplier;
		}
		return 1.0f + item.level * item.baseItem.upgradeEffectMultiplier;
	}

	public override string GetBonusValueString()
	{
		if (this is Shelley) {
			float eValue = GetEffectValue();
			// Shows the reduced loot duration for Shelley and the scaled digest capacity for other
			// pets.
			return (lootDuration - eValue).ToString();
		} else {
			float eValue = GetEffectValue();
			int res = Mathf.RoundToInt(digestCapacity * eValue);
			return res.ToString();
		}
	}

	protected virtual void SetInitScale()
	{
		petAI.SetScale(scaleMultiplier);
	}

	void OnDestroy() {
		Destroy(petGO);
		// Decrements the shared count that sets sorting offsets for pets created later.
		numPets--;
	}
}

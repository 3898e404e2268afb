/*
 * Rolls the character inside a snow boulder. Casting makes the character invulnerable and 25%
 * faster for skillDuration, shows a boulder sized by card level and tweens it into place, then
 * grants 1.5 more seconds of invulnerability. A copy of the character's head is cloned into the
 * boulder and hidden until the tween finishes. The head is recloned when the ClothingChanger
 * instance changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SnowBoulder : Skill {

	public override string[] spawnedPrefabs {
        get {
            return new string[] { "SnowBoulder" };
        }
    }

    GameObject snowBoulderGO;
    GameObject boyHeadGO;
    ClothingChanger clothingChanger;

	void Awake() {
		isShock = true;
		isNeedBridge = true;
		allowSameSkill = false;

		snowBoulderGO = NGUITools.AddChild(MainCharacter.go, AssetBundleManager.LoadSkill("SnowBoulder", true));
		snowBoulderGO.SetActive(false);
		snowBoulderGO.GetComponent<SkillDamageDuration>().dmg = 50;
		Transform snowBoulderTf = snowBoulderGO.transform;
		snowBoulderTf.localRotation = Quaternion.Euler(0, 90, 0);
		generatedSkillDamage = snowBoulderGO.GetComponent<SkillDamage>();
	}

	void Start()
	{
		// In the first game the head is cloned after a one-second delay; otherwise it is cloned at
		// once.
		if (GameManager.totalGamePlayed <= 1) {
			Invoke("CloneBoyHead", 1.0f);
		} else {
			CloneBoyHead();
		}
	}

	void OnEnable() 
	{
		// If the ClothingChanger instance has been replaced since the last clone, the old head is
		// destroyed and a new one is built from the current headwear.
		if (clothingChanger != null && clothingChanger != ClothingChanger.instance) {
			Destroy(boyHeadGO);
			CloneBoyHead();
		}
	}

	void CloneBoyHead() {
		SpriteRenderer headwearSR = ClothingChanger.instance.headwearSR;
		if (headwearSR != null) {
			clothingChanger = ClothingChanger.instance;
			GameObject headRootGO = headwearSR.transform.parent.gameObject;
			// The whole head root, the headwear's parent, is cloned under the boulder, shrunk to a
			// fifth and pushed slightly forward.
			boyHeadGO = NGUITools.AddChild(snowBoulderGO, headRootGO);
			boyHeadGO.name = "MilkusHead";
			boyHeadGO.transform.localPosition = Vector3.forward * 0.6f;
			boyHeadGO.transform.localScale = Vector3.one * 0.2f;
		}
	}

	protected override void DoSkill() {
		base.DoSkill();

		MainCharacter.bc.SetInvulerable(skillDuration, true, false);

		StartCoroutine(BuffManager.DoSpeedBuffMultiple(1.25f, skillDuration, false));
		// Runs after skillDuration, adding 1.5 seconds of invulnerability once the boulder ends.
		StartCoroutine(SetInvulerableAfterSkill(1.5f));

		snowBoulderGO.SetActive(true);

		// Size grows by 1.5 per card level from 20, giving 26 at level 4. The boulder starts half
		// its size up and 40 units back.
		float bouldSize = 20 + cardLevel * 1.5f;
		snowBoulderGO.transform.localPosition = new Vector3(0, bouldSize / 2f, -40);
		snowBoulderGO.transform.localScale = Vector3.one * bouldSize;

		if (boyHeadGO != null) {
			boyHeadGO.SetActive(false);
		}
		CountDownSelfDestruct de = snowBoulderGO.GetComponent<CountDownSelfDestruct>();
		de.duration = skillDuration;

		// iTween moves the boulder in local space to half its size up over 0.5 s, then calls
		// ShowCharacterHead on this object.
		Hashtable param = new Hashtable();
		param.Add("position", Vector3.up * bouldSize / 2f);
		param.Add("time", 0.5f);
		param.Add("islocal", true);
		param.Add("easeType", iTween.EaseType.easeOutCubic);
		param.Add("oncomplete", "ShowCharacterHead");
		param.Add("oncompletetarget", gameObject);
		iTween.MoveTo(snowBoulderGO, param);
	}

	IEnumerator SetInvulerableAfterSkill(float duration) {
		yield return new WaitForSeconds(skillDuration);
		MainCharacter.bc.SetInvulerable(duration, true, false);
	}
	
	public void ShowCharacterHead() {
		if (boyHeadGO != null) {
			boyHeadGO.SetActive(true);
		}
	}

	protected override void Reset()
	{
		if (snowBoulderGO != null) {
			snowBoulderGO.SetActive(false);
		}
		base.Reset();
	}

	void OnDestroy() {
		Destroy(snowBoulderGO);
	}
}

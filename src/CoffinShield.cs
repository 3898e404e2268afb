/*
 * Shows a shield object above the character's head when cast. Awake builds the shield once as a
 * hidden child of the Head transform and registers its SkillDamageOnShield as
 * generatedSkillDamage. Each cast shows the shield, starts its animation and gives it the skill's
 * damage, with the animation's Expire as the callback; Reset hides it again.
 */
using UnityEngine;

public class CoffinShield : Skill {

	public override string[] spawnedPrefabs{ get{ return new string[]{ "CoffinShield" };} }

	GameObject coffinShieldGO;
	CoffinShieldAnimController animatorController;
	SkillDamageOnShield skillDmgOnShield;

	void Awake ()
	{
		allowSameSkill = false;

		coffinShieldGO = NGUITools.AddChild(ClothingChanger.instance.transform.Find("Head").gameObject, 
				                              AssetBundleManager.LoadSkill("CoffinShield"));
		if(coffinShieldGO != null)
		{
			coffinShieldGO.SetActive(false);
			coffinShieldGO.transform.localPosition = Vector3.up * 0.8f;

			animatorController = coffinShieldGO.GetComponent<CoffinShieldAnimController>();
			skillDmgOnShield = coffinShieldGO.GetComponentInChildren<SkillDamageOnShield>();
			generatedSkillDamage = skillDmgOnShield;
		}
	}

	protected override void DoSkill ()
	{
		DoCoffinShield();
	}

	void DoCoffinShield()
	{
		coffinShieldGO.SetActive(true);
		animatorController.Start();

		if(skillDmgOnShield != null)
		{
			skillDmgOnShield.InitShield(damage, new EventDelegate(animatorController.Expire));
		}
	}

	protected override void Reset ()
	{
		if(coffinShieldGO != null)
		{
			coffinShieldGO.SetActive(false);
		}

		base.Reset ();
	}

	void OnDestroy()
	{
		// The shield sits under the Head transform rather than under this object, so it is
		// destroyed here explicitly.
		Destroy(coffinShieldGO);
	}
}

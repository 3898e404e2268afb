using System.Collections;
using UnityEngine;

/// <summary>
/// Yellow card skill: a laser beam from the character's chest that burns everything in front for
/// the skill's duration (SkillDamageDuration on the beam). The beam is made once, as a child of the
/// character, and shown on each cast.
/// </summary>
public class Laser : Skill
{
	private static readonly Vector3 BEAM_OFFSET = new Vector3(5f, 12f, 0f);

	protected GameObject laserGunGO;

	public override string[] spawnedPrefabs
	{
		get { return new string[] { "Laser" }; }
	}

	protected virtual void Awake()
	{
		allowSameSkill = false;
		isShock = true;
		shotAudio = AudioManager.GamingSoundEffect.Laser;

		laserGunGO = NGUITools.AddChild(MainCharacter.go, AssetBundleManager.LoadSkill("Laser", true));
		laserGunGO.SetActive(false);
		laserGunGO.transform.localPosition = BEAM_OFFSET;
		generatedSkillDamage = laserGunGO.GetComponent<SkillDamageDuration>();
	}

	protected override void DoSkill()
	{
		base.DoSkill();
		StopCoroutine("DoLaser");
		StartCoroutine("DoLaser");
	}

	private IEnumerator DoLaser()
	{
		laserGunGO.SetActive(true);
		AudioManager.instance.PlayGamingSoundEffect(shotAudio, true);
		yield return new WaitForSeconds(skillDuration);
		laserGunGO.SetActive(false);
		AudioManager.instance.StopGamingSoundEffect(shotAudio);
	}

	protected override void Reset()
	{
		if (laserGunGO != null)
		{
			laserGunGO.SetActive(false);
		}
		base.Reset();
	}

	private void OnDestroy()
	{
		Destroy(laserGunGO);
	}
}

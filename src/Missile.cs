/*
 * Summons a volley of missiles, one every fireRate seconds, each spawned at a random offset from
 * the character and given the current skill damage. Awake sets the count to cardLevel / 3 + 3,
 * giving 3 at level 2 and 5 at level 6.
 */
using System.Collections;
using UnityEngine;
using iutil;
using com.ootii.Messages;

public class Missile : Summon
{
	public static float waitingTime = 2;
	protected int missilesNum = 3;
	protected float fireRate = 0.1f;

	protected override string prefabName {
		get {
			return "Missile";
		}
	}

	protected new void Awake()
	{
		spawnPosOffset = Vector3.zero;
		followCharacterHeight = true;
		putDust = false;

		missilesNum = (int) cardLevel / 3 + 3;
		doUpdateSkillDamage = true;
	}

	protected override void DoSkill()
	{
		StartCoroutine(DoMillionMissiles());
	}

	private IEnumerator DoMillionMissiles()
	{
		for (int i = 0; i < missilesNum; i++) {
			// The point lies on a 30-unit circle with its height clamped to 20..40, then shifted
			// 20 units right, so missiles start to the right of and above the character.
			Vector2 pos = RandomOnUnitCircle(30);
			pos.y = Mathf.Clamp(pos.y, 20, 40);
			spawnPosOffset = new Vector3(pos.x + 20, pos.y, 0);
			base.DoSkill();
			if (summonTrans) {
				UpdateSkillDamage(summonTrans, damage);
			}
			yield return new WaitForSeconds(fireRate);
		}
	}

	private static Vector2 RandomOnUnitCircle (float radius)
	{
	   Vector2 pos = Random.insideUnitCircle;
	   pos.Normalize();
	   pos *= radius;
	   return pos;
	}
}

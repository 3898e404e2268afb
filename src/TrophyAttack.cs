/*
 * Throws a spawned trophy from 10 right of and 5 above the character. Its velocity is 200 plus the
 * buffed walk speed to the right and 40 up, torque along Vector3.back spins it, and the skill
 * damage is applied to it.
 */
using UnityEngine;

public class TrophyAttack : Skill
{
    GameObject trophyGO; 

    public override string[] spawnedPrefabs
    {
        get { return new string[] { "Trophy" }; }
    }

	private void Awake()
	{
        trophyGO = AssetBundleManager.LoadSkill("Trophy");
        isShock = true;
	}
	
	protected override void DoSkill ()
	{
        base.DoSkill();
        Transform trophyInstance = ObjectsGenerator.Spawn(trophyGO.transform);
        trophyInstance.position = MainCharacter.tf.position + new Vector3(10f, 5f, 0);

        trophyInstance.rigidbody.velocity = new Vector3(MainCharacter.bc.walkSpeedBuffed + 200f, 40f, 0);
        trophyInstance.rigidbody.AddTorque( 230f // rotational
            * Vector3.back);

        UpdateSkillDamage(trophyInstance, damage);
	}
}

/*
 * Fires snowballs from the prefab loaded in Start, spawning each one at the object's position plus
 * spawnOffset. Each spawned ball gets its rigidbody reset and damage settings copied onto its
 * SkillDamage, then is pushed along +x. Projectile needs Start to have run first, because
 * snowballTrans is set there.
 */
using UnityEngine;


public class IceShieldSnowBall : MonoBehaviour {

	private Transform		snowballTrans;

	public 	int				damage 	= 50;

	private bool			penetrate = false;
	private float			bulletDistance = 150f;
	private int				numBulletEncounter = 2;
	private Vector3 		bulletScale = Vector3.one;
	private Vector3			spawnOffset = Vector3.zero;
	private int				pushBack = 2;
	private float			bulletFroce
		= 100f;
	
	protected void Start () 
	{
		GameObject go = AssetBundleManager.LoadSkill("Snowball", true);
		snowballTrans= go.transform;
	}
	
	public void SetPosOffSet(Vector3 pos)
	{
		spawnOffset = pos;
	}
	
	public void Projectile()
	{	
		GameObject g = ObjectsGenerator.GenerateObject(transform.position+spawnOffset, snowballTrans,
			scale: bulletScale, poolname : "Objects");
		g.rigidbody.isKinematic = false;
		g.rigidbody.velocity = Vector3.zero;
		g.GetComponent<SkillDamage>().dmg = damage;
		g.GetComponent<SkillDamage>().pushBack = pushBack;
		g.GetComponent<SkillDamage>().penetrable = penetrate;
		g.GetComponent<SkillDamage>().numBulletEncounter = numBulletEncounter;

		// The distance cap is applied only when the ball carries a DistanceSelfDestruct.
		if(bulletDistance > 0)
		{
			DistanceSelfDestruct dsd;
			if((dsd = g.GetComponent<DistanceSelfDestruct>()) != null)
			{
				dsd.distance =	bulletDistance;
			}
		}
		// Force grows with the buffed walk speed. For example, walkSpeedBuffed 10 gives 100 * 10 *
		// 1.2 = 1200 along +x.
		g.rigidbody.AddForce(Vector3.right * bulletFroce * MainCharacter.bc.walkSpeedBuffed * 1.2f);
	}
}

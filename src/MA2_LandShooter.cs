using UnityEngine;

/// <summary>
/// Land monster that shoots at the player while the player is within attackDist in front of it: one
/// bullet (stats.bulletPrefab from the "bullets" bundle) every FIRE_INTERVAL seconds. A fearful
/// shooter runs away instead once the player is near.
/// </summary>
public class MA2_LandShooter : MonsterAI
{
	private const float FIRE_INTERVAL = 1.5f;
	private const float FEAR_DISTANCE = 80f;
	private const float RUN_AWAY_SPEED = 60f;
	private const string DEFAULT_BULLET = "EnemyBullet";

	public float attackDist = 250f;
	public Vector3 muzzleOffset = new Vector3(-5f, 8f, 0f);

	private float _nextFireTime;

	protected override void OnEnable()
	{
		base.OnEnable();
		_nextFireTime = Time.time + FIRE_INTERVAL;
	}

	protected override void DoPhysics()
	{
		// distance is negative while the shooter is ahead of the player.
		if (this.distance >= 0f)
		{
			return;
		}
		if (this.fear && -this.distance < FEAR_DISTANCE)
		{
			this.myTransform.position += Vector3.right * RUN_AWAY_SPEED * Time.deltaTime;
			return;
		}
		if (-this.distance <= attackDist && Time.time >= _nextFireTime)
		{
			_nextFireTime = Time.time + FIRE_INTERVAL;
			Shoot();
		}
	}

	private void Shoot()
	{
		string bulletName = this.isRangeAttack ? this.stats.bulletPrefab : DEFAULT_BULLET;
		Vector3 muzzle = this.myTransform.position + muzzleOffset;
		GameObject bulletGO = ObjectsGenerator.GenerateObject(muzzle, "bullets", bulletName, default(Vector3), default(Vector3), "Objects");
		if (bulletGO == null)
		{
			return;
		}
		EnemyBullet bullet = bulletGO.GetComponent<EnemyBullet>();
		if (bullet == null)
		{
			bullet = bulletGO.AddComponent<EnemyBullet>();
		}
		// Aimed at the player's body, 5 units above the feet.
		bullet.Fire(MainCharacter.tf.position + Vector3.up * 5f - muzzle);
	}
}

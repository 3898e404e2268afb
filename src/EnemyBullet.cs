using UnityEngine;

/// <summary>
/// A bullet shot by a monster. It flies straight at speed until lifeTime runs out; the character
/// takes the hit (BoyController.DoBulletEncounter) and the player's skills can shoot it down
/// (SkillDamage), both through its Bullet collide type.
/// </summary>
public class EnemyBullet : CollidableObjects
{
	public float speed = 120f;
	public float lifeTime = 4f;
	public string poolName = "Objects";

	private Transform _myTrans;
	private Vector3 _direction = Vector3.left;
	private float _despawnTime;

	private void Awake()
	{
		_myTrans = transform;
		collideType = CollideType.Bullet;
	}

	private void OnEnable()
	{
		collideType = CollideType.Bullet;
		_direction = Vector3.left;
		_despawnTime = Time.time + lifeTime;
	}

	public void Fire(Vector3 direction)
	{
		if (direction != Vector3.zero)
		{
			_direction = direction.normalized;
		}
		_despawnTime = Time.time + lifeTime;
	}

	private void Update()
	{
		_myTrans.position += _direction * speed * Time.deltaTime;
		if (Time.time > _despawnTime)
		{
			DestroySelf();
		}
	}

	public void DestroySelf()
	{
		ObjectsGenerator.Despawn(_myTrans != null ? _myTrans : transform, poolName);
	}
}

using UnityEngine;

/// <summary>
/// A tornado that drifts at the player (collide type Phenomenon): it hurts the character on touch,
/// skills can break it, and it blows itself out after lifeTime or once far behind the player.
/// </summary>
public class TornadoAI : CollidableObjects
{
	private const float DESPAWN_BEHIND_DISTANCE = 200f;

	public int maxHP = 500;
	public int damage = 20;
	public float speed = 40f;
	public float lifeTime = 20f;
	public string poolName = "Objects";

	[HideInInspector]
	public int hp;
	[HideInInspector]
	public bool isDying;

	private Transform _myTrans;
	private float _endTime;

	private void Awake()
	{
		_myTrans = transform;
		collideType = CollideType.Phenomenon;
	}

	private void OnEnable()
	{
		collideType = CollideType.Phenomenon;
		hp = maxHP;
		isDying = false;
		_endTime = Time.time + lifeTime;
	}

	private void Update()
	{
		if (isDying)
		{
			return;
		}
		_myTrans.position += Vector3.left * speed * Time.deltaTime;
		if (Time.time >= _endTime || MainCharacter.tf.position.x - _myTrans.position.x > DESPAWN_BEHIND_DISTANCE)
		{
			isDying = true;
			Despawn();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!isDying && other.gameObject == MainCharacter.go)
		{
			MainCharacter.bc.DoHit(5f, -damage, true, false);
		}
	}

	public void DealtDamage(int dmg)
	{
		if (isDying)
		{
			return;
		}
		hp -= dmg;
		if (hp <= 0)
		{
			hp = 0;
			isDying = true;
			FxAnimation.PutExplosion(_myTrans.position, "ExplosionAirBig", Vector3.one * 3f);
			FxAnimation.DoLoots(5, _myTrans.position);
			MissionManager.DoMission(MissionExcuteKeyword.KillTarget, CollideType.Enemy, "Tornado");
			Despawn();
		}
	}

	private void Despawn()
	{
		ObjectsGenerator.Despawn(_myTrans, poolName, false);
	}
}

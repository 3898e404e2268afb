using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An event vehicle (truck, helicopter, plane). It drives in to leadDistance ahead of the player,
/// keeps that lead while attacking for attackDuration seconds (DoAttack, filled in by subclasses),
/// then drives off and is put back in its pool. Skills damage it (collide type Vehicle); the
/// character breaks it by landing on it and is hurt by running into it. One vehicle is the
/// activeVehicle at a time.
/// </summary>
public class VehicleAI : CollidableObjects
{
	public const int STOMP_DAMAGE = 50;
	private const float DESPAWN_DISTANCE = 600f;

	public static VehicleAI activeVehicle;
	private static List<VehicleAI> vehicles = new List<VehicleAI>();

	public int maxHP = 300;
	public int collisionDamage = 20;
	public float leadDistance = 150f;
	public float introSpeed = 300f;
	public float leaveSpeed = 250f;
	public float attackDuration = 15f;
	public string poolName = "Monsters";

	[HideInInspector]
	public int hp;
	[HideInInspector]
	public bool isDying;
	[HideInInspector]
	public VehicleState state = VehicleState.Intro;

	protected Transform _myTrans;
	private float _attackEndTime;

	protected virtual void Awake()
	{
		_myTrans = transform;
		collideType = CollideType.Vehicle;
		if (!vehicles.Contains(this))
		{
			vehicles.Add(this);
		}
	}

	protected virtual void OnEnable()
	{
		collideType = CollideType.Vehicle;
		hp = maxHP;
		isDying = false;
		state = VehicleState.Intro;
		activeVehicle = this;
	}

	protected virtual void OnDisable()
	{
		if (activeVehicle == this)
		{
			activeVehicle = null;
		}
	}

	protected virtual void OnDestroy()
	{
		vehicles.Remove(this);
	}

	protected virtual void Update()
	{
		if (isDying || MainCharacter.tf == null)
		{
			return;
		}
		float dt = Time.deltaTime;
		float playerX = MainCharacter.tf.position.x;
		float targetX = playerX + leadDistance;
		Vector3 pos = _myTrans.position;
		switch (state)
		{
			case VehicleState.Intro:
				// Moves toward its place ahead of the player, from behind or from further ahead.
				pos.x = Mathf.MoveTowards(pos.x, targetX, (MainCharacter.bc.walkSpeed + introSpeed) * dt);
				if (Mathf.Approximately(pos.x, targetX))
				{
					state = VehicleState.Attack;
					_attackEndTime = Time.time + attackDuration;
					FxAnimation.CreateAttackThisArrow(_myTrans, new Vector3(-30f, 40f, -30f));
				}
				break;
			case VehicleState.Attack:
				pos.x = targetX;
				DoAttack();
				if (Time.time >= _attackEndTime)
				{
					state = VehicleState.Leave;
				}
				break;
			case VehicleState.Leave:
				pos.x += (MainCharacter.bc.walkSpeed + leaveSpeed) * dt;
				if (pos.x - playerX > DESPAWN_DISTANCE)
				{
					Despawn();
					return;
				}
				break;
		}
		_myTrans.position = pos;
	}

	/// <summary>
	/// Runs every frame of the attack phase.
	/// </summary>
	protected virtual void DoAttack()
	{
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
			DoDie();
		}
	}

	protected virtual void DoDie()
	{
		isDying = true;
		FxAnimation.PutExplosion(_myTrans.position, "mExplosion2Anim", Vector3.one * 5f);
		FxAnimation.DoLoots(10, _myTrans.position);
		MissionManager.DoMission(MissionExcuteKeyword.KillTarget, CollideType.Enemy, name);
		MainCharacter.ss.KillMonster(_myTrans, Element.Normal);
		Despawn();
	}

	/// <summary>
	/// The character ran into the vehicle: from above it is a stomp, otherwise the character is hit.
	/// </summary>
	public void OnEncounter(GameObject go)
	{
		if (isDying)
		{
			return;
		}
		float top = collider != null ? collider.bounds.max.y : _myTrans.position.y;
		if (go.transform.position.y > top - 5f)
		{
			MainCharacter.bc.DoBoostJump(5f, 0f);
			DealtDamage(STOMP_DAMAGE);
		}
		else
		{
			MainCharacter.bc.DoHit(3f, -collisionDamage, true, false);
		}
	}

	public void Despawn()
	{
		if (activeVehicle == this)
		{
			activeVehicle = null;
		}
		ObjectsGenerator.Despawn(_myTrans, poolName, false);
	}

	/// <summary>
	/// Sends every vehicle off, one per frame (stage end).
	/// </summary>
	public static IEnumerator MakeAllVehicleLeave()
	{
		foreach (VehicleAI vehicle in vehicles.ToArray())
		{
			if (vehicle != null && vehicle.gameObject.activeSelf && !vehicle.isDying)
			{
				vehicle.state = VehicleState.Leave;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Removes every vehicle at once (world change).
	/// </summary>
	public static void KillAllVehicles()
	{
		foreach (VehicleAI vehicle in vehicles.ToArray())
		{
			if (vehicle != null && vehicle.gameObject.activeSelf)
			{
				vehicle.Despawn();
			}
		}
		activeVehicle = null;
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A card pet in a run (PetSkill spawns it). It runs along beside the player at posShiftX, on the
/// ground at posShiftY, or at the player's height while following the target (blackhole). An eater
/// (canEat) eats the monsters it touches until it has digested digestCapacity hp; a looter (canLoot)
/// drops a loot every lootDuration seconds. Each full stomach or loot uses up one of lifeSpan, and
/// at zero the pet leaves and its skill can be cast again.
/// </summary>
public class PetAI : MonoBehaviour
{
	public enum State
	{
		Idle,
		Running,
		Dying,
	}

	public static List<PetAI> spawnedPets = new List<PetAI>();

	[HideInInspector]
	public PetSkill petSkill;
	[HideInInspector]
	public State state = State.Idle;
	public bool canEat = true;
	public bool canLoot;
	public int digestCapacity = 800;
	public float lootDuration = 2f;
	public int lifeSpan = 3;
	[HideInInspector]
	public int posShiftX = 30;
	[HideInInspector]
	public float posShiftY;
	/// <summary>
	/// Catch-up speed over the player's own while keeping the place beside the player.
	/// </summary>
	public float catchUpSpeed = 150f;

	[HideInInspector]
	public AudioManager.GamingSoundEffect eatAudio;
	[HideInInspector]
	public AudioManager.GamingSoundEffect walkAudio;
	[HideInInspector]
	public AudioManager.GamingSoundEffect spawnAudio;
	[HideInInspector]
	public AudioManager.GamingSoundEffect despawnAudio;

	private Rigidbody _myRigidbody;
	private Transform _myTrans;
	private Vector3 _initScale;
	private bool _hasInitScale;
	private float _scaleMultiplier = 1f;
	private bool _followTarget;
	private int _digested;
	private float _nextLootTime;

	public Rigidbody myRigidbody
	{
		get
		{
			if (_myRigidbody == null)
			{
				_myRigidbody = rigidbody;
			}
			return _myRigidbody;
		}
	}

	private Transform myTrans
	{
		get
		{
			if (_myTrans == null)
			{
				_myTrans = transform;
			}
			return _myTrans;
		}
	}

	private Vector3 initScale
	{
		get
		{
			if (!_hasInitScale)
			{
				_initScale = myTrans.localScale;
				_hasInitScale = true;
			}
			return _initScale;
		}
	}

	/// <summary>
	/// Also called by PetSkill on an already active pet, to start it over.
	/// </summary>
	public void OnEnable()
	{
		if (!spawnedPets.Contains(this))
		{
			spawnedPets.Add(this);
		}
		state = State.Running;
		_digested = 0;
		_nextLootTime = Time.time + lootDuration;
		PlaySound(spawnAudio);
	}

	private void OnDisable()
	{
		spawnedPets.Remove(this);
	}

	private void FixedUpdate()
	{
		if (state != State.Running || MainCharacter.tf == null)
		{
			return;
		}
		Vector3 playerPos = MainCharacter.tf.position;
		Vector3 target = new Vector3(playerPos.x + posShiftX, _followTarget ? playerPos.y : posShiftY, 0f);
		float step = (MainCharacter.bc.walkSpeedBuffed + catchUpSpeed) * Time.deltaTime;
		myTrans.position = Vector3.MoveTowards(myTrans.position, target, step);

		if (canLoot && Time.time >= _nextLootTime)
		{
			_nextLootTime = Time.time + lootDuration;
			ObjectsGenerator.GenerateLoot(myTrans.position + Vector3.up * 15f, null, LootGenerator.LootType._RANDOM, true, true);
			UseLife();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!canEat || state != State.Running)
		{
			return;
		}
		MonsterLiteAI monster = other.GetComponent<MonsterLiteAI>();
		if (monster == null || monster.isDead || monster.hp <= 0 || monster.collideType != CollideType.Enemy)
		{
			return;
		}
		Eat(monster);
	}

	private void Eat(MonsterLiteAI monster)
	{
		int eaten = monster.hp;
		monster.DealtDamage(eaten, Element.Wood, 0f);
		PlaySound(eatAudio);
		_digested += eaten;
		if (_digested >= digestCapacity)
		{
			_digested = 0;
			UseLife();
		}
	}

	private void UseLife()
	{
		lifeSpan--;
		if (lifeSpan <= 0)
		{
			DoDie();
		}
	}

	/// <summary>
	/// The pet leaves the run and its skill is ready again.
	/// </summary>
	public void DoDie()
	{
		if (state == State.Dying)
		{
			return;
		}
		state = State.Dying;
		PlaySound(despawnAudio);
		FxAnimation.PutExplosion(myTrans.position + Vector3.right * 5f, Vector3.one * 30f);
		// ReEnable counts the pets still out, this one included.
		if (petSkill != null)
		{
			petSkill.ReEnable();
		}
		gameObject.SetActive(false);
	}

	public void SetScale(float multiplier)
	{
		_scaleMultiplier = multiplier;
		myTrans.localScale = initScale * _scaleMultiplier;
	}

	public void ResetScale()
	{
		myTrans.localScale = initScale * _scaleMultiplier;
	}

	public void DoubleDigestCap(int amount)
	{
		digestCapacity += amount;
	}

	public void ReverseDoubleDigestCap(int amount)
	{
		digestCapacity = Mathf.Max(0, digestCapacity - amount);
	}

	public void ToggleFollowTarget(bool follow)
	{
		_followTarget = follow;
	}

	public static void ToggleAllFollowTarget(bool follow)
	{
		foreach (PetAI pet in spawnedPets)
		{
			pet.ToggleFollowTarget(follow);
		}
	}

	/// <summary>
	/// After a world change every pet is set on the new ground beside the player.
	/// </summary>
	public static void RepositionHeight()
	{
		foreach (PetAI pet in spawnedPets)
		{
			float x = MainCharacter.tf.position.x + pet.posShiftX;
			pet.posShiftY = LandsGenerator.GetLandHeight(x);
			pet.myTrans.position = new Vector3(x, pet.posShiftY, 0f);
		}
	}

	private void PlaySound(AudioManager.GamingSoundEffect sound)
	{
		if (sound != AudioManager.GamingSoundEffect.NONE && AudioManager.instance != null)
		{
			AudioManager.instance.PlayGamingSoundEffect(sound, false);
		}
	}
}

/*
 * Update times the shots and Fire makes each one. The first shot loads the rocket prefab from the
 * skill asset bundle and keeps its transform for later shots. Each rocket is spawned through
 * ObjectsGenerator at this object's position, given this cannon's damage and pushed along +x.
 */
using UnityEngine;

/// <summary>
/// Fires a skill rocket forward every fireRate seconds (0 holds fire), each doing damage through
/// its SkillDamage: the tank's cannon.
/// </summary>
public class RocketMaker : MonoBehaviour
{
	public string rocketPrefab = "TankBaseball";
	public float fireRate = 0.5f;
	public int damage = 50;
	public float rocketForce = 300f;
	[HideInInspector]
	public AudioManager.GamingSoundEffect shotAudio = AudioManager.GamingSoundEffect.NONE;

	private Transform _myTrans;
	private Transform _rocketTrans;
	private float _nextFireTime;

	private void Awake()
	{
		_myTrans = transform;
	}

	private void OnEnable()
	{
		// The first shot comes one fireRate after enabling, not at once.
		_nextFireTime = Time.time + fireRate;
	}

	private void Update()
	{
		if (fireRate <= 0f || Time.time < _nextFireTime)
		{
			return;
		}
		_nextFireTime = Time.time + fireRate;
		Fire();
	}

	private void Fire()
	{
		if (_rocketTrans == null)
		{
			GameObject prefab = AssetBundleManager.LoadSkill(rocketPrefab, true);
			if (prefab == null)
			{
				Debug.LogWarning("RocketMaker: rocket prefab " + rocketPrefab + " not found.");
				// A missing prefab zeroes fireRate, so Update stops firing until fireRate is set
				// again.
				fireRate = 0f;
				return;
			}
			_rocketTrans = prefab.transform;
		}
		GameObject rocket = ObjectsGenerator.GenerateObject(_myTrans.position, _rocketTrans, Vector3.zero, Vector3.zero);
		if (rocket == null)
		{
			return;
		}
		rocket.transform.position = _myTrans.position;
		SkillDamage skillDamage = rocket.GetComponent<SkillDamage>();
		if (skillDamage != null)
		{
			skillDamage.dmg = damage;
		}
		if (rocket.rigidbody != null)
		{
			rocket.rigidbody.isKinematic = false;
			// Velocity is cleared so the impulse alone sets the speed. With rocketForce 300 and a
			// buffed walk speed of 20, the impulse is 320 along +x.
			rocket.rigidbody.velocity = Vector3.zero;
			rocket.rigidbody.AddForce(Vector3.right * (rocketForce + MainCharacter.bc.walkSpeedBuffed), ForceMode.Impulse);
		}
		if (shotAudio != AudioManager.GamingSoundEffect.NONE)
		{
			AudioManager.instance.PlayGamingSoundEffect(shotAudio, false);
		}
	}
}

using UnityEngine;

/// <summary>
/// Pulls a collectable to its target (the character unless set) while enabled, faster the longer
/// it homes.
/// </summary>
public class homingScript : MonoBehaviour
{
	public Transform target;
	public float startSpeed = 100f;
	public float acceleration = 400f;
	/// <summary>
	/// The target's centre sits this far above its feet.
	/// </summary>
	public Vector3 targetOffset = new Vector3(0f, 10f, 0f);

	private Transform _myTrans;
	private float _speed;

	private void Awake()
	{
		_myTrans = transform;
	}

	private void OnEnable()
	{
		_speed = startSpeed;
	}

	private void Update()
	{
		if (target == null)
		{
			target = MainCharacter.tf;
			if (target == null)
			{
				return;
			}
		}
		_speed += acceleration * Time.deltaTime;
		_myTrans.position = Vector3.MoveTowards(_myTrans.position, target.position + targetOffset, _speed * Time.deltaTime);
	}
}

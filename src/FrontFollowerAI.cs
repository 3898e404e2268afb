using UnityEngine;

/// <summary>
/// Mover of the monsters that come at the player from the front (train, tornado): it drives left at
/// moveSpeed, and BounceBack / BounceUp throw it right or up, the push fading and gravity pulling it
/// back to the height it spawned at. A dead monster stops driving but can still be thrown.
/// </summary>
public class FrontFollowerAI : MonoBehaviour
{
	public float moveSpeed = 60f;
	public float gravity = 300f;
	/// <summary>
	/// How fast a push back fades, in units per second per second.
	/// </summary>
	public float bounceDecay = 600f;

	private Transform _myTrans;
	private MonsterLiteAI _monster;
	private float _pushSpeed;
	private float _verticalSpeed;
	private float _groundY;

	private void Awake()
	{
		_myTrans = transform;
		_monster = GetComponent<MonsterLiteAI>();
	}

	private void OnEnable()
	{
		_pushSpeed = 0f;
		_verticalSpeed = 0f;
		_groundY = _myTrans.position.y;
	}

	public void BounceBack(float force)
	{
		_pushSpeed += force;
	}

	public void BounceUp(float force)
	{
		_verticalSpeed += force;
	}

	private void FixedUpdate()
	{
		float dt = Time.deltaTime;
		bool driving = _monster == null || (!_monster.isDead && _monster.hp > 0);
		Vector3 pos = _myTrans.position;
		pos.x += ((driving ? -moveSpeed : 0f) + _pushSpeed) * dt;
		_pushSpeed = Mathf.MoveTowards(_pushSpeed, 0f, bounceDecay * dt);
		if (_verticalSpeed != 0f || pos.y > _groundY)
		{
			pos.y += _verticalSpeed * dt;
			_verticalSpeed -= gravity * dt;
			if (pos.y <= _groundY)
			{
				pos.y = _groundY;
				_verticalSpeed = 0f;
			}
		}
		_myTrans.position = pos;
	}
}

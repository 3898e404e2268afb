using UnityEngine;

/// <summary>
/// Makes a character (the girl after a love letter, a friend's body) run along with the player at
/// followOffset once SetFollow(true) is called; _animation plays "Run" while following and "Idle"
/// otherwise.
/// </summary>
public class FollowerAI : MonoBehaviour
{
	public Vector3 followOffset = new Vector3(-30f, 0f, 0f);
	/// <summary>
	/// Extra speed over the player's walk speed while catching up.
	/// </summary>
	public float catchUpSpeed = 200f;
	[HideInInspector]
	public Animation _animation;

	private Transform _myTrans;
	private bool _follow;

	private void Awake()
	{
		_myTrans = transform;
		if (_animation == null)
		{
			_animation = GetComponentInChildren<Animation>();
		}
	}

	public void SetFollow(bool follow)
	{
		_follow = follow;
		PlayAnim(follow ? "Run" : "Idle");
	}

	private void LateUpdate()
	{
		if (!_follow || MainCharacter.tf == null)
		{
			return;
		}
		Vector3 target = MainCharacter.tf.position + followOffset;
		_myTrans.position = Vector3.MoveTowards(_myTrans.position, target, (MainCharacter.bc.walkSpeed + catchUpSpeed) * Time.deltaTime);
	}

	private void PlayAnim(string clipName)
	{
		if (_animation != null && _animation[clipName] != null)
		{
			_animation.Play(clipName);
		}
	}
}

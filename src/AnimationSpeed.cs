using UnityEngine;

/// <summary>
/// Plays every clip of this object's Animation at speed (set from outside, e.g. the prepare
/// screen's sparkles).
/// </summary>
public class AnimationSpeed : MonoBehaviour
{
	public float speed = 1f;

	private Animation _animation;
	private float _appliedSpeed = float.NaN;

	private void Awake()
	{
		_animation = GetComponent<Animation>();
	}

	private void Update()
	{
		if (_animation == null || speed == _appliedSpeed)
		{
			return;
		}
		foreach (AnimationState state in _animation)
		{
			state.speed = speed;
		}
		_appliedSpeed = speed;
	}
}

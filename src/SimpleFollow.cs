using UnityEngine;

/// <summary>
/// Keeps this object at target's position plus offset, after the target has moved each frame.
/// </summary>
public class SimpleFollow : MonoBehaviour
{
	public Transform target;
	public Vector3 offset;

	protected virtual void LateUpdate()
	{
		if (target != null)
		{
			transform.position = target.position + offset;
		}
	}
}

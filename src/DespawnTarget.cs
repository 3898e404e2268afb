using UnityEngine;

/// <summary>
/// An object a land pattern placed, and the pool it goes back to once the player is far past it.
/// </summary>
public class DespawnTarget
{
	public Transform myTransform;
	public string poolName;

	public DespawnTarget(Transform tf, string pool)
	{
		myTransform = tf;
		poolName = pool;
	}
}

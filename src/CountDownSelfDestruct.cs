using UnityEngine;

/// <summary>
/// Puts its object away duration seconds after it was shown: back to its pool when it came from
/// one, otherwise hidden. duration may be set after the object is shown (Tank, SnowBoulder).
/// </summary>
public class CountDownSelfDestruct : MonoBehaviour
{
	public float duration = 5f;
	public string poolName = "Objects";

	private float _startTime;

	protected virtual void OnEnable()
	{
		_startTime = Time.time;
	}

	protected virtual void Update()
	{
		if (Time.time - _startTime >= duration)
		{
			SelfDestruct();
		}
	}

	protected virtual void OnDisable()
	{
	}

	protected void SelfDestruct()
	{
		if (ObjectsGenerator.IsSpawned(transform, poolName))
		{
			ObjectsGenerator.Despawn(transform, poolName);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}

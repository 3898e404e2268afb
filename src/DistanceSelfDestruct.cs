using UnityEngine;

/// <summary>
/// Puts a bullet away once it has flown distance units from where it was shown.
/// </summary>
public class DistanceSelfDestruct : MonoBehaviour
{
	public float distance = 250f;
	public string poolName = "Objects";

	private Transform _myTrans;
	private Vector3 _startPos;
	private bool _started;

	private void Awake()
	{
		_myTrans = transform;
	}

	private void OnEnable()
	{
		_started = false;
	}

	private void Update()
	{
		// The start is taken on the first frame: a spawner places the bullet after showing it.
		if (!_started)
		{
			_startPos = _myTrans.position;
			_started = true;
			return;
		}
		if (Vector3.Distance(_myTrans.position, _startPos) < distance)
		{
			return;
		}
		if (ObjectsGenerator.IsSpawned(_myTrans, poolName))
		{
			ObjectsGenerator.Despawn(_myTrans, poolName);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}

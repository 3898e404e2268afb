using UnityEngine;

/// <summary>
/// The shark of the "Shark Attack" event: it chases the player from behind, closing in for
/// chaseDuration seconds (a bite through InstantKill stops it early), then falls back and is put
/// back in the "Miniboss" pool. Stopping ends the event. FamicomChaser and TornadoChaserRear chase
/// the same way for their events.
/// </summary>
public class SharkChaser : MonoBehaviour
{
	private const float DESPAWN_GAP = 300f;

	public static SharkChaser instance;

	public float chaseDuration = 15f;
	public float startGap = 150f;
	public float closestGap = 20f;
	public float catchUpSpeed = 10f;
	public float fallBackSpeed = 150f;
	public string poolName = "Miniboss";

	protected Transform _myTrans;
	private float _gap;
	private float _endTime;
	private bool _stopped;

	protected virtual string eventName
	{
		get { return "Shark Attack"; }
	}

	protected virtual void Awake()
	{
		_myTrans = transform;
	}

	protected virtual void OnEnable()
	{
		SetInstance();
		_gap = MainCharacter.tf.position.x - _myTrans.position.x;
		if (_gap <= 0f)
		{
			_gap = startGap;
		}
		_endTime = Time.time + chaseDuration;
		_stopped = false;
	}

	protected virtual void SetInstance()
	{
		instance = this;
	}

	private void Update()
	{
		float dt = Time.deltaTime;
		if (!_stopped)
		{
			_gap = Mathf.Max(closestGap, _gap - catchUpSpeed * dt);
			if (Time.time >= _endTime || MainCharacter.bc.isDying)
			{
				Stop();
			}
		}
		else
		{
			_gap += fallBackSpeed * dt;
		}
		Vector3 pos = _myTrans.position;
		pos.x = MainCharacter.tf.position.x - _gap;
		_myTrans.position = pos;
		if (_stopped && _gap > DESPAWN_GAP)
		{
			ObjectsGenerator.Despawn(_myTrans, poolName, false);
		}
	}

	public void Stop()
	{
		if (_stopped)
		{
			return;
		}
		_stopped = true;
		if (ObjectsGenerator.instance.specialEvents == eventName)
		{
			ObjectsGenerator.instance.StopEvent();
		}
	}
}

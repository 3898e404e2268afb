using UnityEngine;

/// <summary>
/// The tornado of the "TornadoChaserRear" event, chasing the player from behind as SharkChaser
/// does.
/// </summary>
public class TornadoChaserRear : SharkChaser
{
	public static new TornadoChaserRear instance;

	protected override string eventName
	{
		get { return "TornadoChaserRear"; }
	}

	protected override void SetInstance()
	{
		instance = this;
	}
}

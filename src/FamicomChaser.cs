using UnityEngine;

/// <summary>
/// The game console of the "Famicom Chaser" event, chasing the player from behind as SharkChaser
/// does.
/// </summary>
public class FamicomChaser : SharkChaser
{
	public static new FamicomChaser instance;

	protected override string eventName
	{
		get { return "Famicom Chaser"; }
	}

	protected override void SetInstance()
	{
		instance = this;
	}
}

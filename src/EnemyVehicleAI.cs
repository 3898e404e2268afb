using UnityEngine;

/// <summary>
/// A vehicle that drops troops while it attacks: every dropInterval seconds one monster from
/// troopNames falls out at dropOffset, with a few particles beside it.
/// </summary>
public class EnemyVehicleAI : VehicleAI
{
	public string[] troopNames = new string[] { "Chicka Runner", "FlyChicka" };
	public float dropInterval = 2f;
	public Vector3 dropOffset = new Vector3(-20f, 20f, 0f);

	private float _nextDropTime;

	protected override void OnEnable()
	{
		base.OnEnable();
		_nextDropTime = 0f;
	}

	protected override void DoAttack()
	{
		if (troopNames == null || troopNames.Length == 0 || Time.time < _nextDropTime)
		{
			return;
		}
		// The first troop drops as soon as the attack starts.
		_nextDropTime = Time.time + dropInterval;
		Vector3 dropPos = _myTrans.position + dropOffset;
		ObjectsGenerator.GenerateMonster(dropPos, troopNames[Random.Range(0, troopNames.Length)], true);
		CoinsParticleGenerator.GenerateRectangularParticleGroup("Cryon_Loots", 3, 1, 10f, 10f, dropPos + Vector3.left * 40f);
	}
}

using UnityEngine;

/// <summary>
/// Sends monsters at the player during a boss fight while it is active: every spawnRate seconds one
/// monster, picked at random from monsterName, appears spawnDistance ahead of the player on the
/// ground.
/// </summary>
public class MonsterSpawner : MonoBehaviour
{
	public string[] monsterName = new string[] { "Chicka", "Chicka Runner" };
	public float spawnRate = 3f;
	public float spawnDistance = 250f;

	private float _nextSpawnTime;

	private void OnEnable()
	{
		_nextSpawnTime = Time.time + spawnRate;
	}

	private void Update()
	{
		if (Time.time < _nextSpawnTime || monsterName == null || monsterName.Length == 0)
		{
			return;
		}
		_nextSpawnTime = Time.time + Mathf.Max(0.1f, spawnRate);
		if (MainCharacter.bc.isDying)
		{
			return;
		}
		float x = MainCharacter.tf.position.x + spawnDistance;
		Vector3 pos = new Vector3(x, LandsGenerator.GetLandHeight(x), 0f);
		ObjectsGenerator.GenerateMonster(pos, monsterName[Random.Range(0, monsterName.Length)], true);
	}
}

using UnityEngine;

/// <summary>
/// Lays out groups of collectables (particles, coins) from the "collectables" bundle into the
/// "Loots" pool: rings with a milk bottle in the middle, and rectangular blocks.
/// </summary>
public class CoinsParticleGenerator : MonoBehaviour
{
	private const int CIRCLE_COUNT = 12;
	private const string CIRCLE_PREFAB = "Cryon_Loots";
	/// <summary>
	/// Lowest height of a ring's bottom, so no part of it is under the ground.
	/// </summary>
	private const float MIN_HEIGHT = 5f;

	public static void GenerateCircularParticleGroupWithMilk(Vector3 center, float radius)
	{
		if (center.y - radius < MIN_HEIGHT)
		{
			center.y = radius + MIN_HEIGHT;
		}
		for (int i = 0; i < CIRCLE_COUNT; i++)
		{
			float angle = i * 2f * Mathf.PI / CIRCLE_COUNT;
			GenerateParticle(CIRCLE_PREFAB, center + new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0f));
		}
		ObjectsGenerator.GenerateLifeBottleSmall(center);
	}

	/// <summary>
	/// columns by rows of prefabName, xGap and yGap apart, from startPos to the right and up.
	/// </summary>
	public static void GenerateRectangularParticleGroup(string prefabName, int columns, int rows, float xGap, float yGap, Vector3 startPos)
	{
		for (int c = 0; c < columns; c++)
		{
			for (int r = 0; r < rows; r++)
			{
				GenerateParticle(prefabName, startPos + new Vector3(c * xGap, r * yGap, 0f));
			}
		}
	}

	private static GameObject GenerateParticle(string prefabName, Vector3 pos)
	{
		return ObjectsGenerator.GenerateObject(pos, "collectables", prefabName, default(Vector3), default(Vector3), "Loots");
	}
}

/*
 * Holds two tunable timing values, which Unity shows as editable fields in the inspector.
 */
using UnityEngine;

public class LootMaker : MonoBehaviour
{
	public float lootTime = 10;
	public float gapTime = 0.2f;
}

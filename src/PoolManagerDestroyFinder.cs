/*
 * Logs an error naming any object that carries this component whenever it is destroyed.
 */
using UnityEngine;

public class PoolManagerDestroyFinder : MonoBehaviour
{
	void OnDestroy()
	{
		Debug.LogError(name + " is destroy from objects pool!");
	}
}

/*
 * Logs the GameObject's name to the console when it is destroyed.
 */
using UnityEngine;

public class DestroyNotice : MonoBehaviour
{
	void OnDestroy()
	{
		Debug.Log(gameObject.name);
	}
}

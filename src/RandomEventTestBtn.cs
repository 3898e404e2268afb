/*
 * Publishes its GameObject through a static field, then hides it at once.
 */
using UnityEngine;

public class RandomEventTestBtn : MonoBehaviour {

	public static GameObject RandomBtn;
	
	void Awake()
	{
		RandomBtn = this.gameObject;
		gameObject.SetActive(false);
	}
}

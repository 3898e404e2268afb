/*
 * The last instance to wake registers as the static instance and can play PortalAppear on its
 * Animator.
 */
using UnityEngine;

public class ObjectAlarm : MonoBehaviour {

	public static ObjectAlarm instance;

	void Awake()
	{
		instance = this;
	}

	public void DoObjectAppearAnimation()
	{
		gameObject.GetComponent<Animator>().Play("PortalAppear");
	}
}

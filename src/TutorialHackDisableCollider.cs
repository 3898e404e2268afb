/*
 * Disables the assigned collider when a Player-tagged object enters this trigger; with no collider
 * assigned, it does nothing.
 */
using UnityEngine;

public class TutorialHackDisableCollider : MonoBehaviour {
	public Collider target;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("Player") && target != null)
		{
			target.enabled = false;
		}
	}
}

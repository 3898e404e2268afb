/*
 * While the Player is inside this trigger, collision between the player and the platform's box is
 * ignored, and it is restored on exit. The box is taken from the parent when none is assigned; if
 * that lookup throws, the object's name is logged.
 */
using UnityEngine;

public class PlatformCollision : MonoBehaviour 
{
	public BoxCollider platformCollider;

	void Awake()
	{
		if (platformCollider == null)
			try {
				platformCollider = transform.parent.GetComponent<BoxCollider>();
			}catch{
				Debug.Log(transform.name);
			}
	}
	
	void OnTriggerEnter( Collider other )
	{
		// Inactive objects skip toggling the collision.
		if(gameObject.activeInHierarchy == false)
			return;
		
		if(other.tag == "Player")
		{
			Physics.IgnoreCollision(other.collider,platformCollider);
		}
	}
	
	void OnTriggerExit( Collider other )
	{
		if(gameObject.activeInHierarchy == false)
			return;

		if(other.tag == "Player")
		{
			Physics.IgnoreCollision(other.collider,platformCollider,false);
		}
	}

}

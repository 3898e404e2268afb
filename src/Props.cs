/*
 * Helper for pooled props. DestroySelf returns the object to the Objects pool if that pool spawned
 * it, and otherwise just deactivates it. OnDespawned re-enables every child collider. On objects
 * that have homing or constant force, it switches off those components and gravity. Coin-tagged
 * objects also clear their velocity, restart the coin animation and move back to the local
 * position recorded in Start.
 */
using UnityEngine;

public class Props : MonoBehaviour
{
	Vector3 initPos;
	private Transform myTransform;
	
	private void Awake()
	{
		myTransform = transform;
	}
	
	// Use this for initialization
	void Start ()
	{
		initPos = myTransform.localPosition;
	}
	
	private void OnEnable()
	{
		renderer.enabled = true;
	}	
	
	public void DestroyProps()
	{
		DestroySelf();
	}
	
	public void DestroySelf()
	{			
		if (ObjectsGenerator.IsSpawned(myTransform,"Objects"))
		{
			ObjectsGenerator.Despawn(myTransform,"Objects");
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	public void OnDespawned()
	{	
		foreach (var col in GetComponentsInChildren<Collider>())
		{
			col.enabled = true;
		}
		
		if (gameObject.GetComponent<homingScript>() != null || gameObject.constantForce != null)
		{
			if (gameObject.GetComponent<ConstantForce>() != null)
				gameObject.GetComponent<ConstantForce>().enabled = false;
			rigidbody.useGravity = false;
			if (gameObject.GetComponent<homingScript>() != null)
				gameObject.GetComponent<homingScript>().enabled = false;
		}
		
		if (gameObject.CompareTag("Coin"))
		{
			rigidbody.velocity = Vector3.zero;	//reset velocity
			collider.enabled = true;
			GetComponent<tk2dSpriteAnimator>().Play("coin");
			transform.localPosition = initPos;
		}		
	}
}

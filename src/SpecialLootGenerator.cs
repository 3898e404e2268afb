/*
 * Base for loot behaviours whose subclasses supply the trigger handler. EtheralDelay switches
 * homing off and moves the object to the Etheral layer for 0.8 seconds, then restores the Loots
 * layer and homing. homing is never assigned here, so it must be set before the coroutine runs.
 */
using System.Collections;
using UnityEngine;

public class SpecialLootGenerator : MonoBehaviour
{
	protected SpriteRenderer mySpriteRender;
	protected homingScript homing;
	protected Transform mTrans;
	
	private void Awake()
	{
		mySpriteRender = GetComponent<SpriteRenderer>();
		mTrans = transform;
	}
	
	protected virtual void OnTriggerEnter (Collider other)
	{
	}
	
	protected virtual IEnumerator EtheralDelay()
	{
		homing.enabled = false;
		gameObject.layer = LayerMask.NameToLayer("Etheral");
		yield return new WaitForSeconds(0.8f);
		gameObject.layer = LayerMask.NameToLayer("Loots");
		homing.enabled = true;
	}
}

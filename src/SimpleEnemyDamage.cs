/*
 * After an optional startDelay from enabling, hurts the main character whenever its y lies
 * strictly between this object's y plus damageOffset.x and plus damageOffset.y. Only height is
 * checked, not x. After a hit, the component switches itself off for 1.5 seconds so one contact
 * deals one hit.
 */
using UnityEngine;
using System.Collections;

public class SimpleEnemyDamage : MonoBehaviour {

	public float startDelay;
	public Vector2 damageOffset = new Vector2(-5,5);
	public float pushBack = 2f;
	public int damage = 1;
	
	private Transform myTransform;
	private float startedTime;
	
	private void Awake()
	{
		myTransform = transform;

		if (damage <= 0)
		{
			Debug.LogWarning("Damage on \"" + name + "\" is set to 0, please check.");
		}		
	}
	
	private void OnEnable()
	{
		startedTime = Time.time;
	}

	// Update is called once per frame
	private void Update () {	
		
		if (startDelay <= 0 || Time.time > startedTime + startDelay)
		{
			if (MainCharacter.tf.position.y > myTransform.position.y + damageOffset.x)
			{
				if (MainCharacter.tf.position.y < myTransform.position.y + damageOffset.y)
				{			
					// The damage is passed negated as the health change.
					MainCharacter.bc.DoHit(pushBack, -damage, true, false);
					StartCoroutine(DoTemporilyDisable());
				}
			}
		}	
	}

	private IEnumerator DoTemporilyDisable()
	{
		enabled = false;
		yield return new WaitForSeconds(1.5f);
		enabled = true;
	}
	
	private void OnDisable()
	{
		// Deactivating the object stops the re-enable coroutine, so the component is re-enabled
		// here to run again on reuse.
		if (!gameObject.activeInHierarchy)
		{
			enabled = true;
		}
	}
}

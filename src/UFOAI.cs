/*
 * Pulls in and shrinks enemies below this object. Each physics step it casts a ray 80 units
 * straight down against two enemy layers. A hit whose name contains "Cow", or contains "Chicka"
 * and is not yet tracked, is added to a list and moved to the Etheral layer. Every tracked object
 * gets an impulse toward this object and shrinks; once it is tiny or inside the collider radius,
 * MainCharacter scores it as killed and it is despawned. Reset explodes and despawns whatever is
 * still tracked, without scoring kills.
 */
using UnityEngine;
using System.Collections.Generic;

public class UFOAI : MonoBehaviour
{
	private Transform 					myTransform;
	private int 						enemyLayer;
	private int 						etheralLayer;
	private float 						radius;
	
	private List<GameObject>			monsterList = new List<GameObject>();
	
	private void Awake()
	{
		myTransform = transform;
		// enemyLayer is a bitmask as Raycast expects, while etheralLayer is a single layer index
		// assigned to go.layer; moving a caught object to it keeps later rays from hitting it.
		enemyLayer = (1 << LayerMask.NameToLayer("Enemy")) | (1 << LayerMask.NameToLayer("EnemyEtheral"));
		etheralLayer = LayerMask.NameToLayer("Etheral");
		
		// The collider's local radius, read once and not scaled by the transform.
		radius = GetComponent<SphereCollider>().radius;
	}
	
	private void OnEnable()
	{
		animation.Rewind();
		animation.Play();
	}
	
	private void FixedUpdate()
	{
        RaycastHit hit;
        if (Physics.Raycast(myTransform.position, Vector3.down, out hit, 80, enemyLayer))
        {
            GameObject go = hit.collider.gameObject;
			print(go.name);
            if(go.name.Contains("Cow") || (go.name.Contains("Chicka") && !monsterList.Contains(go)))
            {
                monsterList.Add(go);
                go.layer = etheralLayer;
            }
        }

		// Removals are collected here and done after the loop, because removing from monsterList
		// during its foreach would throw.
		List<GameObject> overlapList = new List<GameObject>();
		if(monsterList.Count > 0)
		{
			foreach(GameObject go in monsterList)
			{
				print (go.name);
				Vector3 dir = myTransform.position - go.transform.position;
				float distance = Vector3.Distance(go.transform.position, myTransform.position);

				// An impulse of 20 toward this object every step, whatever the distance.
				go.rigidbody.AddForce(Vector3.Normalize(dir) * 20f, ForceMode.Impulse);
				// Beyond four radii the scale drops by 0.015 per axis each step; with radius 1 at
				// distance 5, a scale of 1 becomes 0.985. The size check runs before the
				// subtraction.
				if(distance > radius * 4)
				{
					if(go.transform.localScale.x < 0.015f || go.transform.localScale.y < 0.015f)
					{
						overlapList.Add(go);
					}
					go.transform.localScale -= Vector3.one * 0.015f;
				}
				else
				{
					// Within four radii the scale is multiplied by (distance - radius) / (4 *
					// radius); for example, at 2 radii each step multiplies it by 0.25. Inside one
					// radius, or once either axis falls under 0.015, it is queued for removal instead.
					if(distance <= radius || go.transform.localScale.x < 0.015f || go.transform.localScale.y < 0.015f)
					{
						overlapList.Add(go);
					}
					else
					{
						go.transform.localScale *= (distance - radius)/(4 * radius);
					}
				}
			}
			
			if(overlapList.Count > 0)
			{
				foreach(GameObject go in overlapList)
				{
					// The kill is scored with Element.Tech, then the object goes back to the
					// "Objects" pool and stops being tracked.
					MainCharacter.ss.KillMonster(go.transform, Element.Tech);
					ObjectsGenerator.Despawn(go.transform, "Objects");
					
					monsterList.Remove(go);
				}
			}
		}
	}
	
	/// <summary>
	/// Despawns with an explosion effect instead of scoring kills, then empties the list.
	/// </summary>
	public void Reset()
	{
		if(monsterList.Count != 0)
		{
			foreach(GameObject go in monsterList)
			{
				FxAnimation.PutExplosion(go.transform.position, "ExplosionSmall", new Vector3());
				ObjectsGenerator.Despawn(go.transform, "Objects");
			}
			monsterList.Clear();
		}
	}
}

/*
 * Despawns a pooled object into its pool when it is more than maxDist from the main character on
 * x, or when deSpawnNotInGame is set and the game state is not Game. Objects flagged resetAnimator
 * that have an Animator are instead moved to x = -100 and despawned two seconds later. Awake
 * registers those objects in a static list, so DespawnAll can apply the same delayed reset to each
 * one still spawned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelfDestruct : MonoBehaviour
{
	public float maxDist = 450;
	public string pool = "Objects";
	public bool deSpawnNotInGame;

	public bool resetAnimator;
	
	private Transform myTransform;
	
	private static List<SelfDestruct> resetAnimatorList = new List<SelfDestruct>();
	
	void Awake()
	{	
		myTransform = transform;
		if(resetAnimator)
		{
			resetAnimatorList.Add(this);
		}
	}
	
	void OnEnable()
	{
		if (gameObject.layer == LayerCacher.myBulletsLayer)
		{
			// Bullets get a range of twice the camera's z offset magnitude, so an offset of -300
			// gives 600.
			maxDist = -GameCamera.zOffset*2;
			maxDist = maxDist > 0 ? maxDist : -maxDist;
		}
	}
	
	void FixedUpdate()
	{	
		if(Mathf.Abs(myTransform.position.x - MainCharacter.tf.position.x) > maxDist ||
		   (deSpawnNotInGame && GameState.state != CurrentGameState.Game))
		{
			if(resetAnimator && GetComponent<Animator>())
			{
				DoAnimatorReset();
			}
			else
			{
				ObjectsGenerator.Despawn(myTransform, pool);
			}
		}	
	}
	
	public static void DespawnAll()
	{
		if(resetAnimatorList.Count > 0)
		{
			foreach(var destruct in resetAnimatorList)
			{
				// Skips destroyed entries and ones the pool no longer holds.
				if(destruct != null && destruct.transform != null &&
					ObjectsGenerator.IsSpawned(destruct.transform, destruct.pool))
				{
					destruct.DoAnimatorReset();
				}
			}
		}
	}
	
	private void DoAnimatorReset()
	{
		// Inactive objects cannot run the coroutine, so they are left unchanged.
		if(gameObject.activeSelf)
		{			
			myTransform.position = Vector3.right * -100;
			StartCoroutine(WaitToDespawn());
		}
	}
	
	private IEnumerator WaitToDespawn()
	{
		yield return new WaitForSeconds(2f);
		ObjectsGenerator.Despawn(myTransform, pool);
	}
}

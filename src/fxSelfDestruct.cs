/*
 * Returns a sprite effect to the object pool when its animation finishes, or hides it if it was
 * not spawned from the pool. OnDespawned restores what effects may have switched off while
 * playing: colliders, sphere and box colliders on children, and any homing script. Objects named
 * exactly "Coin" also get gravity and constant force back.
 */
using UnityEngine;
using System.Collections.Generic;

public class fxSelfDestruct : MonoBehaviour
{
	tk2dSpriteAnimator sprite;

	static Dictionary<string, int> xb;

	void OnEnable()
	{
		// The completion callback is assigned rather than added, replacing any handler already set
		// on this animator.
		sprite = GetComponent<tk2dSpriteAnimator>();
		sprite.AnimationCompleted = DestroySelf;
	}

	void DestroySelf( tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId )
	{
		// Checking the pool first keeps objects not spawned from it from being despawned into it.
		if (ObjectsGenerator.IsSpawned(transform, Constants.POOL_OBJECTS))
		{
			ObjectsGenerator.Despawn(transform, Constants.POOL_OBJECTS, false);
		}
		else
		{
			gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Re-enables colliders on this object and its children so a reused instance starts collidable
	/// again.
	/// </summary>
	public void OnDespawned()
	{
		if (collider != null)
		{
			collider.enabled = true;
		}

		foreach (SphereCollider sphere in GetComponentsInChildren<SphereCollider>())
		{
			sphere.enabled = true;
		}
		foreach (BoxCollider box in GetComponentsInChildren<BoxCollider>())
		{
			box.enabled = true;
		}
		homingScript hs = GetComponent<homingScript>();
		if (hs != null)
		{
			hs.enabled = true;
		}
        // Matches the GameObject name exactly, so a pooled clone whose name differs from "Coin"
        // skips this branch.
        switch (name) {
            case "Coin":
                if (rigidbody != null)
                {
                    rigidbody.useGravity = true;
                }
                if (constantForce != null)
                {
                    constantForce.enabled = true;
                }
				break;
		}
	}
}

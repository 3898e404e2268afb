/*
 * Hides an effect's renderer when its sprite animation finishes, without deactivating or
 * despawning the object. On enable it shows the renderer again and turns off gravity and constant
 * force, so the effect stays put while it plays.
 */
using UnityEngine;

public class fxSelfDisappear : MonoBehaviour
{
	void OnEnable()
	{
		tk2dSpriteAnimator sprite = GetComponent<tk2dSpriteAnimator>();
		// Assignment replaces any other completion handler on this animator.
		sprite.AnimationCompleted = DisappearSelf;
		if (rigidbody != null)
		{
			rigidbody.useGravity = false;
		}
		if (constantForce != null)
		{
			constantForce.enabled = false;
		}
		renderer.enabled = true;
	}
	
	void DisappearSelf( tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId )
	{
		renderer.enabled = false;
	}
}

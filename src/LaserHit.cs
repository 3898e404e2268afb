/*
 * Picks an impact clip by the layer hit: Blocks gives explodeGround, Enemy gives dust_1 or dust_2
 * at random, Player gives an empty name, and other layers are ignored. If there is no animated
 * sprite but a library is assigned, the static sprite is swapped for an animated one. The clip's
 * completion despawns the object into "Objects", and the rigidbody is made kinematic to stop its
 * motion.
 */
using UnityEngine;

public class LaserHit : MonoBehaviour 
{
	public tk2dSpriteAnimation anim;
	
	void OnTriggerEnter( Collider other )
	{
		string animName = string.Empty;
		
		if(other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
		}
		else if(other.gameObject.layer == LayerMask.NameToLayer("Blocks"))
		{
			animName = "explodeGround";
		}
		else if(other.gameObject.layer == LayerMask.NameToLayer("Enemy"))
		{
			if(Random.value > 0.5f)
			{
				animName = "dust_2";
			}
			else
			{
				animName = "dust_1";
			}
		}		
		else
		{
			return;
		}
		
		tk2dAnimatedSprite anim = GetComponent<tk2dAnimatedSprite>();
		if(anim == null && this.anim != null)
		{
			Destroy(GetComponent<tk2dSprite>());
			anim = gameObject.AddComponent<tk2dAnimatedSprite>();
			anim.anim = this.anim;
			anim.Play(this.anim.name);		
		}
		if(anim != null)
		{
			anim.Play(animName);
			anim.scale = new Vector3(36f,36f,1f);	
			anim.animationCompleteDelegate = DestroySelf;
		}
		
		rigidbody.isKinematic = true;
	}
	
	private void DestroySelf(tk2dAnimatedSprite sprite, int clipId)
	{
		ObjectsGenerator.Despawn(transform, "Objects");
	}
}

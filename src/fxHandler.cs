/*
 * Plays an optional named tk2d clip and destroys its GameObject when the sprite reports a
 * completed clip.
 */
using UnityEngine;

public class fxHandler : MonoBehaviour {
	public string spriteStr="";
	
	// Use this for initialization
	void Start () {
		tk2dAnimatedSprite sprite =GetComponent<tk2dAnimatedSprite>();
		// An empty spriteStr starts no clip here.
		if (spriteStr != "")
		{
			sprite.Play(spriteStr);
		}
		sprite.animationCompleteDelegate = destroySelf;
	}
	void destroySelf(tk2dAnimatedSprite sprite, int clipId){
		Destroy(this.gameObject);
	}
}

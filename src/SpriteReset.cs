/*
 * Records the tk2dSprite's sprite ID in Awake and restores it on every enable, so a reused object
 * shows its starting frame. Without a sprite the component destroys itself.
 */
using UnityEngine;

public class SpriteReset : MonoBehaviour {

	private tk2dSprite sprite;
	private int defaultSpriteID;
	
	private void Awake()
	{
		sprite = GetComponent<tk2dSprite>();
		if (sprite == null)
		{
			Debug.LogWarning("No tk2dSprite attached, SpriteReset is not needed, Please remove this from GameObject");
			Destroy(this);
			return;
		}
		
		defaultSpriteID = sprite.spriteId;
	}
	
	private void OnEnable()
	{
		// Destroy is deferred, so OnEnable may still run after a failed Awake and needs this
		// check.
		if (sprite != null)
			sprite.spriteId = defaultSpriteID;
	}
}

/*
 * When the player layer touches the mine, it hits the player, plays an explosion and despawns its
 * parent into the Objects pool.
 */
using UnityEngine;

public class Landmine : CollidableObjects
{
	public void OnEncounter(GameObject go)
	{
		if (go.gameObject.layer == LayerCacher.playerLayer )
		{		
			MainCharacter.bc.DoHit(3f,-50,true,false);
			FxAnimation.PutPropExplosion(transform.position, Vector3.zero);
			ObjectsGenerator.Despawn(transform.parent,"Objects");
		}
	}
}

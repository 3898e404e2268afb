/*
 * Layer names are turned into indices once in Awake. On the first contact with an object on a
 * listed layer, collision between the two colliders is switched off for later contacts. An unknown
 * name maps to -1, which never matches a layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class IgnoreCollision : MonoBehaviour 
{
	public string[] ignoreLayerStrings = new string[0];
	
	List<int> ignoreLayers = new List<int>();
	
	void Awake () {
		for (int i = 0; i < ignoreLayerStrings.Length; i ++ ) {
			ignoreLayers.Add(LayerMask.NameToLayer(ignoreLayerStrings[i]));
		}
	}
	
	void OnCollisionEnter(Collision collision) 
	{
		if ( ignoreLayers.Contains(collision.gameObject.layer) ) 
		{
			Physics.IgnoreCollision(collider, collision.collider);
		}
	}
}

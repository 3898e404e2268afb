/*
 * Clones a given object at this transform's current position and rotation.
 */
using UnityEngine;

public class StarParticleFunction : MonoBehaviour {
	
	void PlayParticle(GameObject par)
	{
		Instantiate(par, transform.position, transform.rotation);
	}
}

/*
 * When the notification is enabled, it moves its whole hierarchy to layer 15, turns off emission
 * on every child particle system, and puts every child sprite on the "foreground" layer. Each
 * enable raises sortingOrder by another 60, so two enables add 120.
 */
using UnityEngine;

public class PetPurchaseNotification : MonoBehaviour {
	void OnEnable () {
		LayerCacher.SetLayerRecursively(gameObject, 15);
		ParticleSystem[] ParticleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem particle in ParticleSystems)
		{
			particle.enableEmission = false;
		}
		
		SpriteRenderer[] SpriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
		
		foreach(SpriteRenderer renderer in SpriteRenderers)
		{
			renderer.sortingOrder += 60;
			renderer.sortingLayerName = "foreground";
		}
	}
	
	void OnDisable() {
	}
}

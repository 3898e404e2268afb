/*
 * On each enable, a non-looping particle system hands its object back to the Objects pool after
 * one system duration.
 */
using UnityEngine;
using System.Collections;

public class ParticlesAutoDestruct : MonoBehaviour {

	void OnEnable(){
		if (particleSystem && !particleSystem.loop){
			StartCoroutine(DespawnParticle());
		}
	}

	IEnumerator DespawnParticle(){
		yield return new WaitForSeconds(particleSystem.duration);
		ObjectsGenerator.Despawn(this.transform, "Objects", false);
	}
}

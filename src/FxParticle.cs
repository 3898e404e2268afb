/*
 * Spawns a particle prefab from the "Objects" pool and keeps only the latest instance.
 * StopParticle and DestroyParticle act on that instance, so PlayParticle or PlayParticlePos must
 * run first.
 */
using UnityEngine;

public class FxParticle : MonoBehaviour
{
	private GameObject particleGO;
	private Transform myTransform;
	
	void Awake ()
	{
		myTransform = transform;
	}

	public void PlayParticle(GameObject particlesPrefab)
	{
		PlayParticlePos(myTransform.position,particlesPrefab);
	}
	
	public void PlayParticlePos(Vector3 pos,GameObject particlesPrefab)
	{
		
		particleGO = ObjectsGenerator.GenerateObject(pos,particlesPrefab.transform, poolname : "Objects");
	}
	
	public void StopParticle()
	{
		if (particleGO.particleEmitter != null)
		{
			particleGO.particleEmitter.emit = false;
		}
	}
	
	public void DestroyParticle()
	{
		ObjectsGenerator.Despawn(particleGO.transform, "Objects");
	}
	
	
}

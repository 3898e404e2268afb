/*
 * Three components return objects to named pools through ObjectsGenerator.Despawn: lands that fall
 * far behind the main character, loot itself, or a parent transform.
 */
using UnityEngine;

public class DespawnLands : MonoBehaviour
{
	public float maxDist = 450f;
	
	void Start ()
	{
		// Negated once, so Update despawns this land when its x is more than 450 below the
		// character's.
		maxDist = -maxDist;
	}
	
	void Update ()
	{
		if (transform.position.x - MainCharacter.tf.position.x < maxDist)
		{
			ObjectsGenerator.Despawn(transform, "Lands");
		}
	}
}


public class DespawnLoot : MonoBehaviour
{
	public void DespawnSelf()
	{
		ObjectsGenerator.Despawn(transform, "Objects");
	}
	
}

public class DespawnParent : MonoBehaviour
{
	public string pool = "Objects";
	
	public void DespawnRoot()
	{
		ObjectsGenerator.Despawn(transform.parent, pool);
	}
	
}

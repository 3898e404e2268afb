/*
 * Trigger volume that clears what it touches by moving it 1000 units to the left, with a small
 * explosion. A collider whose own name or parent's name contains "_Lands" moves that whole land
 * object; otherwise only colliders with a CollidableObjects component are moved.
 */
using UnityEngine;

public class ObjectsClearance : MonoBehaviour {

	private Transform myTransform;

	private void Awake(){
		myTransform = transform;
	}

	private void OnTriggerEnter(Collider other){
		if (other.gameObject.name.Contains("_Lands")){
			FxAnimation.PutExplosion(other.bounds.center, "ExplosionSmall", Vector3.zero);
			ClearLands(other.transform);
			return;
		}

		if (other.transform.parent != null && other.transform.parent.gameObject.name.Contains("_Lands")){
			FxAnimation.PutExplosion(other.bounds.center, "ExplosionSmall", Vector3.zero);
			ClearLands(other.transform.parent.transform);
			return;
		}
		CollidableObjects co = other.GetComponent<CollidableObjects>();
		if(co == null)
			return;

		// The explosion sits on the object's left edge at its mid height, on z zero.
		Vector3 pos = new Vector3(other.bounds.min.x, other.bounds.center.y, 0f);
		FxAnimation.PutExplosion(pos, "ExplosionSmall", Vector3.zero);
		other.transform.position += Vector3.left*1000;
	}

	public void ClearLands(Transform other){
		other.transform.position += Vector3.left*1000;
	}
}

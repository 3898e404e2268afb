/*
 * Stops a vehicle hatch from colliding with blocks and the player, and with enemies touched
 * anywhere except from above. Each ignored pair stays ignored for the rest of their lifetimes, not
 * just for this contact.
 */
using UnityEngine;

[RequireComponent(typeof (Rigidbody))]
[RequireComponent(typeof (Collider))]
public class VehicleHatchHandler : MonoBehaviour {

	void OnCollisionEnter (Collision collision) {
		int colLayer = collision.gameObject.layer;
		if (colLayer == LayerCacher.blocksLayer || colLayer == LayerCacher.playerLayer) {
			Physics.IgnoreCollision(collider, collision.collider);
		} else if (collision.gameObject.CompareTag("Enemy")){
			// Only the first contact point is checked; a normal y above -0.3 counts as not hitting
			// from above, so the enemy passes through.
			if (collision.contacts[0].normal.y > -.3f) {
				Physics.IgnoreCollision(collider, collision.collider);
			}
		}
	}
}

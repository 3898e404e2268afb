/// <summary>
// Attached to land prefab to simulate that MC is falling into ground tile when colliding with trap.
/// </summary>
using UnityEngine;
using System.Collections;

/// <summary>
/// Ground trap that kills the runner on contact unless invulnerable, then rewinds its own animation
/// after six seconds.
/// </summary>
public class SharkTrapLand : MonoBehaviour  {
	
	private void OnTriggerEnter( Collider other) {
		if ( other.gameObject == MainCharacter.go && MainCharacter.bc.isInvulerable == false ) {
			GameCamera.instance.CameraNudge( 0.5f);
			animation.Play();
			MainCharacter.bc.InstantKill();
			// Lifts the runner 10 units above the trap so they fall into the tile instead of
			// staying inside it.
			MainCharacter.tf.position = transform.position + new Vector3(0, 10f, 0);
			StartCoroutine( Reset() );
		}
	}

	/// <summary>
	/// Rewind then Sample writes frame zero to the object before Stop, so the tile looks reset for
	/// the next pass.
	/// </summary>
	private IEnumerator Reset() {
		yield return new WaitForSeconds(6);
		animation.Rewind();
		animation.Sample();
		animation.Stop();
	}
}

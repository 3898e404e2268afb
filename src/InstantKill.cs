/*
 * When a Player-tagged collider enters the trigger, passes -30 to CalculateHP, plays the shark
 * bite and stops the chaser.
 */
using UnityEngine;

public class InstantKill : MonoBehaviour {
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Player") {
			MainCharacter.bc.CalculateHP(-30, true);
			transform.Find("Shark").animation.Play("SharkChaserBite");
			this.GetComponent<SharkChaser>().Stop();
		}
    }
	
}

/*
 * Gives an animation a callback target whose EndOfAnim method does nothing when called.
 */
using UnityEngine;

public class ChangePlanetTransitionCallBack : MonoBehaviour {

	public void EndOfAnim () {
	}
}

/*
 * When disabled, returns the main character to its normal state.
 */
using UnityEngine;

public class VehicleController : MonoBehaviour {
	private void OnDisable()
	{
		MainCharacter.bc.BackToNormalState();
	}
}

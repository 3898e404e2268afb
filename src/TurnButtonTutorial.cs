/*
 * A MonoBehaviour whose Update is empty, so attaching it adds no behaviour.
 */
using UnityEngine;

public class TurnButtonTutorial : MonoBehaviour {
	
	void Update () {
	
	}
}

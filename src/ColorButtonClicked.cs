/*
 * On a mouse click, passes this object's name to the IntroCutscene object's SetPlayerColor
 * handler.
 */
using UnityEngine;

public class ColorButtonClicked : MonoBehaviour {

	void OnMouseDown () {
		GameObject introCS = GameObject.Find ("IntroCutscene");
		introCS.SendMessage("SetPlayerColor", gameObject.name, SendMessageOptions.DontRequireReceiver);
	}
}

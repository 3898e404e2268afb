/*
 * Restarts the boy's speech-bubble animation and sets its text mesh to the localized string a
 * tenth of a second later.
 */
using UnityEngine;
using System.Collections;

public class SpeechBubble : MonoBehaviour {
	public static SpeechBubble instance;
	
	void Awake () {
		instance = this;
	}
	
	public void DoBoySpeech(string txt)
	{
		// A running animation is rewound so that each call starts it from the beginning.
		if (BoySpeechHolder.boySpeechGO.animation.isPlaying) {
			BoySpeechHolder.boySpeechGO.animation.Rewind();
		}
		BoySpeechHolder.boySpeechGO.animation.Play();
		StartCoroutine(AssignTextCoroutine(txt));
	}
	
	IEnumerator AssignTextCoroutine(string txt)
	{
		yield return new WaitForSeconds(0.1f);
		BoySpeechHolder.textMesh.text = StringHelper.Localize(txt);
	}
}

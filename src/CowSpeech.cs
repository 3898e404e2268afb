/*
 * Shows and hides a speech bubble through a static instance. Awake stores the instance, finds the
 * child label and hides the bubble; ShowText sets the label and shows it.
 */
using UnityEngine;

public class CowSpeech : MonoBehaviour 
{
	public static CowSpeech instance;
	UILabel uil;

	void Awake(){
		CowSpeech.instance = this;
		uil = this.gameObject.GetComponentInChildren<UILabel>();
		this.gameObject.SetActive(false);
	}
	
	public void ShowText(string text) {
		uil.text = text;
		this.gameObject.SetActive(true);
	}
	
	public void HideText() {
		this.gameObject.SetActive(false);
	}
}

/*
 * Full-screen animation layer: Awake enables its camera and hides the layer, Show activates it
 * with a named camera child, and Hide deactivates the layer after 0.1 seconds, leaving shown
 * children active.
 */
using UnityEngine;
using System.Collections;

public class UIAnimations : MonoBehaviour {
    public static UIAnimations instance;
    public Transform cameraTF;

	void Awake () {
        instance = this;
        cameraTF.camera.enabled = true;
        gameObject.SetActive(false);
	}
    
    public static void Show(string animeGameObjectName) {
        instance.gameObject.SetActive(true);
        instance.cameraTF.Find(animeGameObjectName).gameObject.SetActive(true);
    }
    
    public static void Hide() {
        instance.DoHide();
    }

    public void DoHide() {
        StartCoroutine(WaitAndHideCoroutine());
    }

    IEnumerator WaitAndHideCoroutine() {
        yield return new WaitForSeconds(0.1f);
        gameObject.SetActive(false);
    }
}

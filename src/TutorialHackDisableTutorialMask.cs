/*
 * When the Player enters this trigger while the shared tutorial mask collider is active, hides
 * both the mask collider object and the mask colour object.
 */
using UnityEngine;

public class TutorialHackDisableTutorialMask : MonoBehaviour
{
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("Player")
            && TutorialInstance.tutorialMaskColider.gameObject.activeSelf)
		{
            TutorialInstance.tutorialMaskColider.gameObject.SetActive(false);
            TutorialInstance.tutorialMaskColor.gameObject.SetActive(false);
		}
	}
}

/*
 * Makes the UIDragObject's target a two-position drawer. On release after a partial drag, it
 * animates on to the other end if it moved farther than trigglePercentage of animeDistance, and
 * back otherwise. A click toggles between the two ends.
 */
using UnityEngine;

[RequireComponent(typeof(UIDragObject))]
public class UIDragThresholdAnim : MonoBehaviour
{
	public int trigglePercentage = 25;
	public int animeDistance;
	
	private Transform target;
	
	private Vector3 posInit;
	private Vector3 posFinal;
	private Vector3 posOnPressed;
	private Vector3 posTarget;
	
	private int triggerDistance;

	
	void Start()
	{
		target = GetComponent<UIDragObject>().target;
		
		posInit = target.localPosition;
		posFinal = posInit + GetComponent<UIDragObject>().dragMovement * animeDistance;
		posOnPressed = posInit;
		posTarget = posFinal;
		
		// Integer math: 300 × 25 / 100 = 75, while animeDistance 10 truncates to 2.
		triggerDistance = animeDistance * trigglePercentage / 100;
	}
	
	
	void OnPress(bool pressed)
	{
		// A release with the target resting exactly at either end does nothing here.
		if (!pressed && target.localPosition != posInit && target.localPosition != posFinal) {
			int actualDistance = (int)Vector3.Distance(target.localPosition, posOnPressed);
			
			if (actualDistance > triggerDistance) {
				FxAnimation.AnimateTo(target.gameObject, posTarget, 2f, iTween.EaseType.easeOutQuad, 0, null, string.Empty);
				// Swaps the two ends so the next drag is measured from the end just reached.
				Vector3 posPrevious = posOnPressed;
				posOnPressed = posTarget;
				posTarget = posPrevious;
			}
			else {
				FxAnimation.AnimateTo(target.gameObject, posOnPressed, 2f, iTween.EaseType.easeOutQuad, 0, null, string.Empty);
			}
		}
	}
	
	
	void OnClick()
	{
		// Uses posOnPressed, the end the drawer last settled on, to choose which way to go.
		if (posOnPressed == posInit) {
			FxAnimation.AnimateTo(target.gameObject, posFinal, 2f, iTween.EaseType.easeOutQuad, 0, null, string.Empty);
			posOnPressed = posFinal;
			posTarget = posInit;
		}
		else {
			FxAnimation.AnimateTo(target.gameObject, posInit, 2f, iTween.EaseType.easeOutQuad, 0, null, string.Empty);
			posOnPressed = posInit;
			posTarget = posFinal;
		}
	}
}

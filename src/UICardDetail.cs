/*
 * Shows and hides the card detail popup. Showing selects the card, enters the CardDetail game
 * state and brings the slot and camera back over two frames; hiding steps the game state backward.
 * While a tutorial is active, showing clears the mask's click listeners, and the tutorial is told
 * when the popup shows and hides.
 */
using UnityEngine;
using System.Collections;

public class UICardDetail : MonoBehaviour {
	public static UICardDetail instance;
	public	Animation	popupAnimation;
	
	static	Transform	maskTransform;
	Camera				myCamera;
	
	void	Awake()
	{
		instance		=	this;
		
		myCamera		=	transform.Find("Camera").camera;
		myCamera.enabled = true;
		
		Toggle(false);
		maskTransform	=	UICardDetailSlot.instance.transform.Find("Mask") as Transform;
	}
	
	public	static	void	Toggle(bool isShown = true)
	{
		// The object is activated first, since Unity cannot start a coroutine on an inactive
		// object.
		instance.gameObject.SetActive(isShown);
		
		
		if (isShown)
			instance.StartCoroutine(instance.EnableCameraCoroutine());
		
		if (TutorialManager.hasTutorialActive) {
			if (!isShown) {
				TutorialManager.SetTriggerEvent(TutorialTriggerEvent.UICardDetail_Hide);
			}
			else {
				maskTransform.GetComponent<UIEventTrigger>().onClick.Clear();
			}
		}
	}
	
	IEnumerator EnableCameraCoroutine()
	{
		// The slot is turned off for one frame and refreshed the next, and the camera is
		// re-enabled only after that.
		myCamera.enabled			=	false;
		UICardDetailSlot.instance.gameObject.SetActive(false);
		yield return null;
		
		UICardDetailSlot.instance.gameObject.SetActive(true);
		UICardDetailSlot.instance.UpdateSlot();
		yield return null;
		
		myCamera.enabled			=	true;
		
		if (TutorialManager.hasTutorialActive) {
			TutorialManager.SetTriggerEvent(TutorialTriggerEvent.UICardDetail_Show);
		}
	}
	
	public	static	void	Show(CardGameItem cgi = null)
	{
		if (cgi != null) {
			UICardSlot.detailItem	=	cgi;
		}
		Toggle();
		GameState.SwitchState_Enter(CurrentGameState.CardDetail);
	}
	
	public	void	DoHide()
	{
		Hide();
		if (TutorialManager.hasTutorialActive && maskTransform.GetComponent<UIEventTrigger>().onClick.Count == 0) {
			// Puts DoHide back on the mask click if Toggle cleared the listeners while a tutorial
			// was active.
			maskTransform.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(this.DoHide));
		}
	}
	
	public	static	void	Hide(bool resetDetail = true)
	{
		// Does nothing unless the detail slot is enabled.
		if (!UICardDetailSlot.instance.isEnabled)
			return;

		Toggle(false);
		if (UICardSlot.detailItemSlot is UICardLibrarySlot) {
			UICardLibrarySlot.selectedSlot	=	null;
		}
		if (resetDetail) {
			UICardSlot.ResetDeatilSlot();
		}
		GameState.SwitchState_Backward();
	}
}

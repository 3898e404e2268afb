/*
 * Treats any touch on the right half of the screen as a button, recomputing both flags every frame
 * from current touches.
 */
using UnityEngine;

namespace Rotorz.Demos.HatGuyDemo{

	public class HatGuyTouchButton : MonoBehaviour{
		[HideInInspector] public bool isButtonDown = false;
		[HideInInspector] public bool isPressed = false;

		void Update () {
			isButtonDown = false;
			isPressed = false;
			for (int i=0; i<Input.touchCount; i++) {
				Touch touch = Input.GetTouch(i);
				if(touch.position.x > Screen.width/2f){
					isButtonDown = (touch.phase == TouchPhase.Began);
					isPressed = true;
					break;
				}
			}			
		}
	}
}

/*
 * Shows a flyer by moving it to the flight animation's PetHolder origin facing right and playing
 * that animation; hiding stops the animation, moves PetHolder to z -10 and then deactivates the
 * pet.
 */
using UnityEngine;

public class PetFlyer : PetCompanion {
	
	private PetFlightPath _petFlightPath;
	
	public override void Show(bool b){
		if (b){
			_myGameObject.SetActive(b);
			_myTrans.parent = PetManager.instance.flightAnimation.transform.Find("PetHolder");
			_myTrans.localPosition = Vector3.zero;
			
			Vector3 locScale = _myTrans.localScale;
			_myTrans.localScale = new Vector3(Mathf.Abs(locScale.x), locScale.y, locScale.z);
			PetManager.instance.flightAnimation.Play();
		}else{
			PetManager.instance.flightAnimation.Stop();
			PetManager.instance.flightAnimation.transform.Find("PetHolder").transform.localPosition = new Vector3(0,0,-10);
			_myGameObject.SetActive(b);
		}
	}
}

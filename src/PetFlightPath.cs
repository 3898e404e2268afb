/*
 * Drives a hover loop for a pet held under the PetHolder child. InitHover parents the pet and
 * starts the right leg. EndMoveRight and EndMoveLeft each wait one second, set the opposite
 * Animator trigger and flip the pet's x scale to face the new direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PetFlightPath : MonoBehaviour {

	public Transform myTrans;
	
	private Animator _myAnimator;
	private Transform _petTrans;
	
	public void EndMoveRight(){
		StartCoroutine("MoveLeftInSeconds");
	}
	
	private IEnumerator MoveLeftInSeconds(){
		yield return new WaitForSeconds(1.0f);
		_myAnimator.SetTrigger("HoverLeft");
		Vector3 locScale = _petTrans.localScale;
		// Negating x mirrors the pet to face left; the right leg uses Mathf.Abs, so it faces right
		// whatever the earlier sign.
		_petTrans.localScale = new Vector3(-locScale.x, locScale.y, locScale.z);
	}
	
	public void EndMoveLeft(){
		StartCoroutine("MoveRightSeconds");
	}
	
	private IEnumerator MoveRightSeconds(){
		yield return new WaitForSeconds(1.0f);
		_myAnimator.SetTrigger("HoverRight");
		Vector3 locScale = _petTrans.localScale;
		_petTrans.localScale = new Vector3(Mathf.Abs(locScale.x), locScale.y, locScale.z);
	}
	
	public void InitHover(Transform pTrans){
		_petTrans = pTrans;
		_petTrans.parent = myTrans.Find("PetHolder");
		StartCoroutine("MoveRightSeconds");
	}

	void Awake(){
		myTrans = transform;
		_myAnimator = GetComponent<Animator>();
	}
}

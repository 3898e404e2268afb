/*
 * A pet the character rides. Showing it attaches it to the character at offSet, mounts it, and
 * resizes the character's collider for the pet's size.
 */
using UnityEngine;

public class PetRider : PetCompanion {
	public Vector3 dustPosition = Vector3.zero;
	public int maxHP = 100;
	
	public override void PlayJumpAnim () {
		// The first jump of a sequence plays "Jump"; any later count plays "DoubleJump".
		if (MainCharacter.bc.jumpCounter == 1) {
			PlayAnim("Jump");
		} else {
			PlayAnim("DoubleJump");
		}
	}
	
	public override void Show(bool b)
	{
		_myTrans.parent = MainCharacter.bc.transform;
		if (b)
		{
			_myTrans.localPosition = offSet;
			PetManager.instance.MountPet(_mountAnchor);

			//Revert boy height and size collider
			MainCharacter.bc.ResizeCapsuleCollider(petSize);
		}
		_myGameObject.SetActive(b);
	}
}

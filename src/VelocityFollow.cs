/*
 * Moves a Rigidbody along x to keep pace with target plus the offset it started at, and ignores
 * collisions with the main character.
 */
using UnityEngine;


[RequireComponent(typeof (Rigidbody))]
public class VelocityFollow : MonoBehaviour
{
	public Transform target;			
	public Vector3 posShift;
	
	private Transform myTransform;			      
	public float updateStep=0.5f;

	private void Awake()
	{
		myTransform = transform;
		posShift = myTransform.localPosition;
	}

	private void Start()
	{
		if (target == null) {
			target = ClothingChanger.instance.myBodyTrans;
		}

		rigidbody.velocity = Vector3.right * MainCharacter.bc.walkSpeedBuffed * 2f;

		Physics.IgnoreCollision(collider, MainCharacter.bc.collider);
	}


	private void Update()
	{
		var distx = myTransform.position.x - (target.position.x + posShift.x);

		if (distx < 1) {
			// Behind the target, or less than 1 ahead, velocity changes each frame by the signed
			// square of distx times updateStep: distx -2 with step 0.5 adds 2 to the speed. At 1
			// or more ahead, velocity is set to the unbuffed walk speed.
			rigidbody.velocity -= (Vector3.right * Mathf.Abs(distx) * distx) * updateStep;

		}else 		
			rigidbody.velocity = Vector3.right * MainCharacter.bc.walkSpeed;
	}
}

/*
 * A pet that runs beside the character as its own rigidbody. Show detaches it, copies the
 * character's gravity and starts a periodic jump timer. Each FixedUpdate lowers verticalSpeed by
 * gravity and raycasts down for ground. ManagePlayerDistance then sets the horizontal speed from
 * the distance to the boy, and the combined velocity goes to the rigidbody. smartAIToggle switches
 * between a simple ground check and a mode that tracks PetState and jumps over gaps ahead.
 */
using UnityEngine;
using System.Collections;

public class PetWalker : PetCompanion
{
	public Vector3 dustPosition = Vector3.zero;
	
	public bool smartAIToggle = false;
	public LayerMask layerMask;
	public float verticalSpeed;
	float _xDisToBoy;
	bool _isGrounded;
	
	
	#region PetAI
	public float jumpSpeed = 280;
	public PetState petState = PetState.Airborne;
	public float minimumYPos = -10.0f;
	public float normalYPos = 3.0f;
	public Vector3 blockRayStart = new Vector3 (0, 10, 0);
	public float blockRayLength = 14;
	
	public Vector3 cliffRayStart = new Vector3 (14, 10, 0);
	Ray _ray;
	float _gravity;
	Transform _boyTrans;
	Rigidbody _myRigidbody;
	Transform _allTrans;
	
	public Vector3 velocity = Vector3.zero;
	public float maxHeightDistance = 5.0f;
	public float maxJumpHeight = 300.0f;
	public float maxPlayerHeightOffset = 100.0f;
	const float MAX_X_DISTANCE = 60.0f;
	const float LEAD_DISTANCE = 50.0f;
	Vector3 _direction = Vector3.right;
	bool _allowRaycast = true;
	
	bool _gameOne;
	
	/// <summary>
	/// The test is strict, so equal x counts as the boy being behind.
	/// </summary>
	public bool isBoyInFront {
		get {
			if (_boyTrans.position.x > _myTrans.position.x)
				return true;
			return false;
		}
	}
	#endregion
	
	public override void Show (bool b)
	{
		// This flag gates FixedUpdate, so a hidden walker does no physics.
		_gameOne = b;
		if (b) {
			_allowRaycast = true;
			_myTrans = transform;
			_boyTrans = MainCharacter.bc.transform;
			_gravity = MainCharacter.bc.gravity;
			_myTrans.parent = null;
			_myTrans.position = _boyTrans.position;
			_myTrans.rotation = Quaternion.identity;
			if (_animation) _animation.Play("Run");
			_myRigidbody = rigidbody;
			StartCoroutine("JumpInSeconds");
			_myTrans.FindChild("Wheel").gameObject.layer = 21; // stomp
		} else {
			// Hiding also stops the JumpInSeconds chain.
			StopAllCoroutines();
		}
		_myGameObject.SetActive(b);
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Coin") {
			MainCharacter.bc.DoCollision(other.gameObject);
 		}
	}
	
	public void PlayAnim(string animName)
	{
		if (!_animation) return;
		if (_animation.IsPlaying(animName)) return;
		_animation.Play(animName);
	}

	/// <summary>
	/// Casts down from cliffRayStart ahead of the pet, with length y + 200: a pet at y 5 casts 205
	/// units. It returns true when nothing on layerMask is hit, which means no ground ahead.
	/// </summary>
	bool CliffChecker() {
		Vector3 p1 = _myTrans.position + cliffRayStart;
		float y = _myTrans.position.y + 200;
		
		Debug.DrawRay(p1, Vector3.down * y, Color.blue);
		_ray = new Ray(p1, Vector3.down);
		
		if (Physics.Raycast(_ray, y, layerMask))
		{
			return false;
		} 
		
		return true;
	}
	
	/// <summary>
	/// Uses the same ray as CliffChecker but returns the opposite result: true when ground lies
	/// ahead.
	/// </summary>
	bool CheckForLand() {
		Vector3 p1 = _myTrans.position + cliffRayStart;
		float y = _myTrans.position.y + 200;
		
		Debug.DrawRay(p1, Vector3.down * y, Color.grey);
		_ray = new Ray(p1, Vector3.down);
		
		if (Physics.Raycast(_ray, y, layerMask))
		{
			return true;
		} 
		
		return false;
	}
	
	/// <summary>
	/// An important jump restarts the timer and turns collisions off so the pet can pass through
	/// geometry. A normal jump turns collisions on. Both set verticalSpeed to jumpSpeed and mark
	/// the pet airborne.
	/// </summary>
	public void Jump(bool isImportant = false) {
		if (isImportant) {
			StopAllCoroutines();
			_allowRaycast = true;
			_myRigidbody.detectCollisions = false;
			StartCoroutine("JumpInSeconds");
		} else {
			_myRigidbody.detectCollisions = true;
		}
		verticalSpeed = jumpSpeed;
		petState = PetState.Airborne;
	}
	
	IEnumerator JumpInSeconds() {
		// The integer overload excludes its maximum, so the wait is 6 to 9 whole seconds.
		int r = Random.Range(6, 10);
		yield return new WaitForSeconds(r);
		// Ground hits are ignored for one second so the simple-mode ray does not cancel the jump
		// at once.
		_allowRaycast = false;
		Jump();
		// The next timer starts before the one-second wait, so the chain continues on its own.
		StartCoroutine("JumpInSeconds");
		yield return new WaitForSeconds(1.0f);
		_allowRaycast = true;
	}
	
	public void ManagePlayerDistance() {
		// Beyond 60 units with the boy ahead, the pet runs at four times walk speed. It also jumps
		// if it is more than maxHeightDistance below the boy and not rising. Beyond 60 units with
		// the boy behind, it stops. Within 60 units it runs at double speed, except when it leads
		// by 50 to 60 units: a pet 55 units ahead moves at plain walk speed.
		float xDis = Mathf.Abs(_myTrans.position.x - _boyTrans.position.x);
		if (xDis > MAX_X_DISTANCE) {
			if (isBoyInFront) { // boy at front
				if (_myTrans.position.y < (_boyTrans.position.y - maxHeightDistance)) {
					if (verticalSpeed <= 0) {
						Jump(true);
					}
				} 
				velocity.x = MainCharacter.bc.walkSpeed * 4; // run faster to catchup
			} else { // boy at back
				velocity.x = 0;
			}
		} else { // boy is in sight
			if (xDis < LEAD_DISTANCE || isBoyInFront) {
				velocity.x = MainCharacter.bc.walkSpeed * 2;
			} else { // go front
				velocity.x = MainCharacter.bc.walkSpeed;
			}
			if (smartAIToggle) { // smart AI do not jump on gaps, only platforms
				// In smart mode a gap ahead triggers a jump only from the ground.
				if (CliffChecker() && petState != PetState.Airborne) {
					Jump(true);
					petState = PetState.Jumping;
				}
			}
		}
	}
	
	void FixedUpdate() {
		if (!_gameOne) return;
		velocity.x = _direction.x * MainCharacter.bc.walkSpeed;
		// In FixedUpdate, Time.deltaTime returns the fixed step, so gravity is applied once per
		// physics step.
		verticalSpeed -= _gravity * Time.deltaTime;
		if (!smartAIToggle) { // if stupid AI
			Vector3 p1 = _myTrans.position + blockRayStart;
			_ray = new Ray(p1, Vector3.down);
			Debug.DrawRay(_ray.origin, _ray.direction * blockRayLength, Color.blue);
			// The raycast runs first, then _allowRaycast is checked. During the one second after a
			// timed jump, a ground hit does not zero the jump speed.
			if (Physics.Raycast(_ray, blockRayLength, layerMask) && _allowRaycast) {
				verticalSpeed = 0;
				_myRigidbody.detectCollisions = true;
			} else {
				_myTrans.rotation = Quaternion.identity;
				_myRigidbody.angularVelocity = Vector3.zero;
			}
			
			// Falling to minimumYPos (-10 by default) triggers an important jump, which also
			// disables collisions.
			if (_myTrans.position.y <= minimumYPos) {
				Jump(true);
			}
			
			ManagePlayerDistance();
		} else { // smart AI
			// check for ground
			Vector3 p1 = _myTrans.position + blockRayStart;
			_ray = new Ray(p1, Vector3.down);
			Debug.DrawRay(_ray.origin, _ray.direction * blockRayLength, Color.blue);
			
			// check if in air
			if (Physics.Raycast(_ray, blockRayLength, layerMask)) {
				petState = PetState.Grounded;
				verticalSpeed = 0;
				_myRigidbody.detectCollisions = true;
			} else {
				_myTrans.rotation = Quaternion.identity;
				_myRigidbody.angularVelocity = Vector3.zero;
				petState = PetState.Airborne;
			}

			ManagePlayerDistance();
			// With no land ahead and no upward speed, the pet makes a normal jump.
			if (!CheckForLand() && verticalSpeed <= 0) {
				Jump();
				petState = PetState.Airborne;
			}
			if (petState == PetState.Airborne) {
				// An airborne pet stops rising once it is more than 20 units above the boy.
				float playerOffsetHeight = _boyTrans.position.y + 20.0f;
				if (_myTrans.position.y > playerOffsetHeight && verticalSpeed > 0) {
					verticalSpeed = 0;
				}
			}
		}
		
		// The animation follows the sign of verticalSpeed: falling, jumping, or running when it is
		// exactly zero.
		if (verticalSpeed < 0) {
			PlayFallingAnim();
		} else if (verticalSpeed > 0) {
			PlayJumpAnim();
		} else {
			PlayRunAnim();
		}
		_myRigidbody.velocity = velocity + Vector3.up * verticalSpeed;
	}

}

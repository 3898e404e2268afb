/// <summary>
/// Script attached to shark trap
/// </summary>

using UnityEngine;
using System.Collections;

/// <summary>
/// Water trap that rolls once per pass whether the runner is eaten or flung clear; the outcome is
/// fixed before the runner reaches the trigger.
/// </summary>
public class SharkTrap : MonoBehaviour 
{
	public static SharkTrap instance;

	private const float INIT_SAVE_CHANCE = 0.2f;	//<! initial chance that player will be save.

	private const string shark = "Shark";
	private const string sharkBite = "SharkBite";
	private const string sharkIdle = "SharkIdle";
	private const string sharkPush = "sharkPush";

	public bool	decided = false;	//<! 	whether player got eaten or not.
	private bool saved = false;
	public float saveChance = INIT_SAVE_CHANCE;	//<! chance that player will be save.

	void Awake()
	{
		instance = this;
		PlayAnimation(sharkIdle);
	}

	/// <summary>
	///	 	Decide what will happend to player (eaten, or super engimal).
	/// </summary>
	public void Decide()
	{
		if (decided == false) {
			//Play animation exactly at the stated angle value
			gameObject.transform.localRotation = Quaternion.Euler (Vector3.up * 180f);
		
			//Randomly decide what will happened to player.
			saved = Random.value <= saveChance + BuffManager.sharkSaveChance;
			// Both outcomes pull the camera back by the same amount; only the animation, audio and
			// medals differ.
			if (saved == false) {
				PlayAnimation (shark);
				StartCoroutine (GameCamera.SetZOffset (-200f, 7f, true));

				AudioManager.instance.DyingAudio ();
				
				// Each death counts toward both the per-round and the lifetime shark medals.
				MedalManager.CheckRank (MedalID.DieOnShark_OneRound, 1, true, true);
                MedalManager.CheckRank (MedalID.DieOnShark_Total, 1, true, true);
            } else {
				// Push plays at once and idle is queued behind it, so the shark settles back to
				// idle without another call.
				PlayQueuedAnimation (sharkPush, sharkIdle);
				StartCoroutine (GameCamera.SetZOffset (-200f, 7f, true));
			}
			// Latches the outcome so later calls do nothing; nothing in this class clears it, and
			// Reset restores only the chance.
			decided = true;
		}
	}

	/// <summary>
	/// Move shark trap into correct position.
	/// </summary>
	public void PreparePlayAnimation()
	{
		// Places the parent 30 units behind the runner on x, at fixed height and depth, so the
		// animation lines up with the approach.
		transform.parent.position = new Vector3(MainCharacter.tf.position.x - 30, -15f, 30);
	}

	#region Event handlers
	/// <summary>
	/// Acts on the outcome decided earlier; if Decide never ran, saved is still false and the
	/// runner sinks.
	/// </summary>
	private void OnTriggerEnter( Collider other )
	{
		if (other.gameObject == MainCharacter.go) {
			//Play corresponding state.
			if (saved) {	//SUPER ETHEREAL!!!
				StartCoroutine( SuperEtheral() );
				GameCamera.instance.ResetGameCamera(false, true);
				// The camera is reset before the boost jump so the throw is not seen through the
				// pulled-back camera offset.
				MainCharacter.bc.DoBoostJump( 400f, 250f );
			} else {
				MainCharacter.bc.DoSunk();
				PlayQueuedAnimation( sharkBite, sharkIdle );
			}
		}
	}

	private IEnumerator SuperEtheral()
	{
		// For one second the runner sits on the Water layer, then returns to the cached player
		// layer; stopping this coroutine early would leave the runner on Water.
		MainCharacter.go.layer = LayerMask.NameToLayer( "Water" );
		yield return new WaitForSeconds( 1f );
		MainCharacter.go.layer = LayerCacher.playerLayer;
	}
	#endregion
	private void PlayAnimation( string name )
	{
		if ( animation == null ) {
			Debug.LogError( this.GetType () + "==> No animation component.");
			return;
		}
		// Skips restarting a clip that is already playing, so repeated calls do not snap it back
		// to its first frame.
		if ( animation.IsPlaying(name) == false ) {
			animation.Play( name );
		}
	}

	private void PlayQueuedAnimation( string name01, string name02 )
	{
		if ( animation == null ) {
			Debug.LogError ( this.GetType () + "==> No animation component.");
			return;
		}
		// Only the first clip is checked; while it plays, a second call queues nothing.
		if ( animation.IsPlaying(name01) == false ) {
			animation.PlayQueued(name01, QueueMode.PlayNow );
			animation.PlayQueued(name02 );
		}
	}

	private void Update()
	{
	}

	public void Reset()
	{
		// Only the chance is restored; decided and saved keep their values.
		saveChance = INIT_SAVE_CHANCE; 
	}
}

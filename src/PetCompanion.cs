/*
 * Places a pet model into one of three contexts and drives its legacy Animation clips. ItemMode
 * parents it under a shop transform at shop scale. ShowMode puts it under the prepare-scene
 * holder's parent at a large scale. GameMode puts it under MainCharacter.bc at in-game scale. Both
 * display modes move it to layer 15 and stop particle emission, while GameMode returns it to layer
 * 0, turns emission back on and calls PetManager.instance.SummonPet. Awake caches the transform,
 * GameObject, mount anchor and Animation that every mode method uses, so these methods depend on
 * Awake having run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PetCompanion : MonoBehaviour {
	public Vector3 offSet = Vector3.zero;
	public Vector3 showModePosition = new Vector3(0,-350,0);

	public PetGameItem petGameItem;
	public PetType petType;
	public PetSize petSize;	

	/// <summary>
	/// Uniform local scale factors per context, applied as Vector3.one times the factor; for
	/// example IN_GAME_SCALE gives a localScale of (0.4, 0.4, 0.4) under the player.
	/// </summary>
	private static readonly float PREPARE_SCENE_SCALE = 8.4f;
	private static readonly float IN_GAME_SCALE = 0.4f;
	private static readonly float SHOP_LARGE_PET_SCALE = 3f;
	private static readonly float SHOP_PET_SCALE = 5f;
	private static readonly int UI_LAYER = 15;
	
	public string name{
		get{
			return petGameItem.name;
		}
	}
	
	public List<PetBuff> skills{
		get{
			return null;
		}
	}

	public int level{
		get{
			return petGameItem.level;
		}
	}
	public Vector3 _localScale;
	public bool scaled = false;
	public bool inPlay = false;	

	protected Transform _mountAnchor;
	protected Transform _myTrans;
	protected GameObject _myGameObject;
	protected ParticleSystem _petDustParticle;
	protected ParticleSystem _playerDustParticle;
		
	protected Animation _animation;

	void Awake(){
		_myTrans = transform;
		_myGameObject = gameObject;		
		// Null when the model has no child at this path; the rider coroutine in ShowMode later
		// parents the boy to this anchor.
		_mountAnchor = _myTrans.Find("All/Body/MountAnchor");
		_animation = GetComponent<Animation> ();
	}
	
	public virtual void PlayJumpAnim(){
		PlayAnim ("Jump");
	}
	public virtual void PlayRunAnim(){
		PlayAnim ("Run");
	}
	public virtual void PlayFallingAnim(){
		PlayAnim ("Fall");
	}
	public void PlayAttackAnim(){
		PlayAnim ("Attack");
	}		
	/// <summary>
	/// Does nothing when there is no Animation component or while PetManager.instance.petSummoned
	/// is false. A clip that is already playing is left running instead of restarting. A clip name
	/// the component lacks is skipped before Stop, so the current clip keeps playing.
	/// </summary>
	protected void PlayAnim(string animName){
		if (_animation && PetManager.instance.petSummoned){
			if (_animation.IsPlaying(animName))
				return;
			
			if (_animation[animName] == null)
				return;
		
			_animation.Stop();
			_animation.Play(animName);		
		}		
	}
	
	public void RotateTrans(float angle){
		StartCoroutine(RotationAdjustMent(angle));
	}
	
	private IEnumerator RotationAdjustMent(float angle){
		// Runs after the frame has rendered, so this z angle overrides rotations set during that
		// frame's updates; x and y are kept as they were.
		yield return new WaitForEndOfFrame();
		
		var myEuler = _myTrans.eulerAngles;
		myEuler = new Vector3(myEuler.x, myEuler.y, angle);
		_myTrans.eulerAngles = myEuler;
	}
	
	
	public virtual void Show(bool isEnabled){}
	
	
	public void InitPet(PetType pType, Transform parent){
		petType = pType;

		inPlay = true;
		_myTrans.parent = parent;
		_myTrans.localScale = Vector3.one * IN_GAME_SCALE;
		_myTrans.localPosition = Vector3.zero;
		_myGameObject.SetActive(true);
	}
	
	public void HidePet(){
		_myGameObject.SetActive(false);
	}

	public void ItemMode(Transform p){
		_myGameObject.SetActive(true);
		
		_myTrans.parent = p;
		// Names containing TRex or Phoenix get scale 3 instead of the default 5.
		if (name.Contains("TRex") || name.Contains("Phoenix")){
			_myTrans.localScale = Vector3.one * SHOP_LARGE_PET_SCALE;
		}else{
			_myTrans.localScale = Vector3.one * SHOP_PET_SCALE;
		}

		_myTrans.localPosition = Vector3.zero;
				
		// set all pets within a particular layer so they can be rendered by a particular camera
		LayerCacher.SetLayerRecursively(_myGameObject, UI_LAYER);

		// disable particles
		ParticleSystem[] ps = _myGameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem p1 in ps){
			p1.enableEmission = false;
		}
		
		if (_animation){
			PlayRunAnim();
			
			// The coroutine can only start on an active object. Run is started and then stopped
			// after one rendered frame, so the pet holds a still pose instead of looping the run.
			if (_myGameObject.activeInHierarchy)
				StartCoroutine(PlayOnlyFirstFrame());
		}
	}

	private IEnumerator PlayOnlyFirstFrame(){
		yield return new WaitForEndOfFrame();
		_animation.Stop();
	}
	
	private Transform _boy;

	public void ShowMode(Transform p){
		// Kept for MoveBoyHolderToPet, which runs one frame later.
		_boy = p;
		_myGameObject.SetActive(true);

		// The pet becomes a sibling of the passed transform rather than its child. This lets the
		// boy be re-parented under the pet's mount anchor without a parenting loop.
		_myTrans.parent = p.parent;				
		_myTrans.localScale = Vector3.one * PREPARE_SCENE_SCALE;
		
		// Riders sit at showModePosition and carry the boy, flyers go to (-100, 0, 0), and every
		// other type goes to a fixed spot.
		if (petType == PetType.Rider){			
			_myTrans.localPosition = showModePosition;
			StartCoroutine(MoveBoyHolderToPet());
		}else if (petType == PetType.Flyer){
			_myTrans.localPosition = new Vector3(-100f,0,0);
		}else
		{
			_myTrans.localPosition = new Vector3(-2f, -356f, 0f);
		}

		// set all pets within a particular layer so they can be rendered by a particular camera
		LayerCacher.SetLayerRecursively(_myGameObject, UI_LAYER);
	
		// disable particles
		ParticleSystem[] ps = _myGameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem p1 in ps){
			p1.enableEmission = false;
		}
		
		if (_animation){
			PlayRunAnim();
		}
	}
	
	// move the boy in prepare scene to the pet 
	private IEnumerator MoveBoyHolderToPet(){
		yield return new WaitForEndOfFrame();
		// Re-parenting waits until after ShowMode has placed the pet. The offsets are local to the
		// mount anchor; for example, a Gorilla seats the boy at (0.25, 0.75, 0).
		_boy.parent = _mountAnchor;
		
		if (name == "Gorilla"){
			_boy.localPosition = new Vector3(0.25f, 0.75f, 0);
		}else if (name == "Trex"){
			_boy.localPosition = new Vector3(0.5f, 0.25f, 0);
		}else{
			_boy.localPosition = new Vector3(0.5f, 0.5f, 0);
		}
		
		ClothingChanger.instance.myAnimation.Play("PetRiding");
	}
	
	public void GameMode(){

		// MainCharacter.bc must exist here, and the in-game scale is relative to that transform.
		_myTrans.parent = MainCharacter.bc.transform;
		_myGameObject.SetActive(true);
				
		_myTrans.localScale = Vector3.one * IN_GAME_SCALE;
		_myTrans.localPosition = Vector3.zero;
				
		// set all pets within a particular layer so they can be rendered by a particular camera
		LayerCacher.SetLayerRecursively(_myGameObject, 0);
	
		// cache particles
		_petDustParticle = PetManager.instance.petDustParticle;
		_playerDustParticle = PetManager.instance.playerDustParticle;
		
		// enable particles
		ParticleSystem[] ps = _myGameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem p1 in ps){
			p1.enableEmission = true;
		}
		
		// Called last, so the pet is already parented, on layer 0 and emitting when SummonPet
		// runs.
		PetManager.instance.SummonPet();
	}
}

/*
 * Scene-wide controller for the equipped pet (broughtPet), found lazily through the static
 * instance property. InitPetManager copies the pet's set buffs into static fields that other code
 * reads, then puts the pet in game mode. SummonPet shows the pet; a riding pet then calls
 * MountPet, which plays the riding animation and moves the boy holder under the pet's anchor.
 * ReturnPetToSlot reverses the mount and parents the pet back under the selected UI slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PetManager : MonoBehaviour {
	public static PetManager instance
	{
		get
		{
			// The scene is searched only while the cache is null, so a missing manager is searched
			// for again on every access.
			if (_instance == null) _instance = (PetManager) GameObject.FindObjectOfType(typeof(PetManager));
			return _instance;
		}
	}
	
	public static PetCompanion getPet
	{
		get {
			return instance.broughtPet;
		}
	}
	
	/// <summary>
	/// These static buff values are shared by all code, written by ApplyPetBuff and zeroed by
	/// ResetBuffs.
	/// </summary>
	public static int mpBuff = 0;
	public static int hpBuff = 0;
	public static float expBuff = 0;
	public static float visionBuff = 0;
	public static float jumpHeightBuff = 0;
	public static float coinMultiBuff = 0;
	public static int coinExtraBuff = 0;
	public static int defBuff = 0;
	
	public Animation flightAnimation;
	public ParticleSystem petDustParticle;
	public ParticleSystem playerDustParticle;
	[HideInInspector] public Transform _mountAnchorTF;
	public PetCompanion broughtPet;
	[HideInInspector] public List<PetCompanion> pets;
	[HideInInspector] public int petIndex;
	[HideInInspector] public LayerMask blockOnly;
	[HideInInspector] public bool petSummoned;
	
	[HideInInspector] public int extraCoins = 0;
	
	string BUNDLE_PETS = "pets";
	
	/* Rider Variables */
	[HideInInspector] public Vector3 bridgeRayStart = Vector3.zero;
	static Dictionary<string, int> xt;
	public bool isMounted = false;
	public Transform boyHolderTF;
	
	public bool debugMode = false;
	
	static PetManager _instance;
	
	Vector3 _localScale = Vector3.one;
	Vector3 _boyLocalPosition = Vector3.zero;
	Vector3 _boyCapsuleColliderPos = Vector3.zero;
	
	
	void Awake () {
		boyHolderTF = transform.Find("BoyHolder");
	}
	
	public void AnimatePet(PetAction act) {
		// The Unity object test also treats a destroyed pet as absent.
		if (!broughtPet) return;
		switch (act) {
			case PetAction.Jump:
				broughtPet.PlayJumpAnim ();
			break;
			
			case PetAction.Fall:
				broughtPet.PlayFallingAnim ();
			break;
			
			case PetAction.Run:
				broughtPet.PlayRunAnim ();
			break;
			
			case PetAction.Attack:
				broughtPet.PlayAttackAnim ();
			break;
			
			default:
				broughtPet.PlayRunAnim ();
			break;
		}
	}
	
	public void InitPetManager() {
		_boyLocalPosition = boyHolderTF.localPosition; // store on first init
		
		// Without a pet, the collider is sized for a small pet and no buffs are applied.
		if (!broughtPet) {
			MainCharacter.bc.ResizeCapsuleCollider(PetSize.Small);
			return;
		}
		// Clearing the flag lets the next SummonPet show the pet again.
		petSummoned = false;
		InitPetBuffs();
		broughtPet.GameMode();
	}
	
	private void InitPetBuffs() {
		List<PetBuff> pb = broughtPet.petGameItem.petSetBuffs;
		foreach (PetBuff b in pb) ApplyPetBuff(b);
	}
	
	private void ApplyPetBuff(PetBuff petBuff) {
		if (debugMode)
			Debug.Log("PetManager : ApplyPetBuff buffName " + petBuff + " Buff amount :" + petBuff.modifier);
		// Float buffs are copied as they are, and integer buffs are floored, so a "HPMaxUp"
		// modifier of 2.9 gives hpBuff 2. Only buffs whose names match are overwritten, so
		// ResetBuffs must run first to clear values left by an earlier pet.
		switch (petBuff.buffName) {
			case "ExpUp":
				expBuff = petBuff.modifier;
			break;
			
			case "VisionUp":
				visionBuff = petBuff.modifier;
			break;
			
			case "JumpUp":
				jumpHeightBuff = petBuff.modifier;
			break;
			
			case "CoinsUp":
				coinMultiBuff = petBuff.modifier;
			break;
			
			case "MPMaxUp":
				mpBuff = Mathf.FloorToInt (petBuff.modifier);
			break;
			
			case "ExtraCoins":
				coinExtraBuff = Mathf.FloorToInt (petBuff.modifier);
			break;
			
			case "DefUp":
				defBuff = Mathf.FloorToInt (petBuff.modifier);
			break;
			
			case "FreeRevive":
				
			break;
			
			case "SharkSaveUp":
				
			break;
			
			case "AutoBridgeUp":
				
			break;
			
			case "HPMaxUp":
				hpBuff = Mathf.FloorToInt (petBuff.modifier);
			break;
			
			case "BumpDamageUp":
				
			break;
			
			case "JumpDamageUp":
				
			break;
			
			case "AbsorbDamageUp":
				
			break;
			
			case "DodgeUp":
				
			break;
			
			default:
				
			break;		
		}
	}
	
	public void SummonPet() {
		if (!broughtPet) return;
		// Repeat calls do nothing until InitPetManager clears petSummoned.
		if (!petSummoned) {
			petSummoned = true;
			broughtPet.Show(true);
		}
	}
	
	public void HidePet() {
		broughtPet.Show(false);
	}
	
	public void EmitPetDustParticleWhenGrounded(bool b) {
	}
	
	public void MountPet(Transform mountTrans) {
		// Mounting needs both an active character and an equipped pet. Otherwise no anchor is
		// stored and isMounted stays false.
		if (MainCharacter.bc.gameObject.activeSelf && broughtPet) {
			_mountAnchorTF = mountTrans;
			_localScale = transform.localScale;
			StartCoroutine(MoveBoyHolderToPet());
			MainCharacter.bc.anim.Play("PetRiding");
			isMounted = true;
		}
	}
	
	// to fix animation offsets, match the parent transform and timing
	private IEnumerator MoveBoyHolderToPet() {
		yield return new WaitForEndOfFrame();
		// The anchor can be destroyed during the frame of waiting, so it is checked again before
		// the holder is parented to it.
		if (_mountAnchorTF) {
			boyHolderTF.parent = _mountAnchorTF;
			boyHolderTF.localPosition = Vector3.zero;
		}
	}
	
	public static void ResetBuffs() {
		hpBuff = 0;
		mpBuff = 0;
		expBuff = 0;
		visionBuff = 0;
		jumpHeightBuff = 0;
		coinMultiBuff = 0;
		coinExtraBuff = 0;
		defBuff = 0;
	}
	
	public static void ReturnPetToSlot() {
	if(getPet != null) {
		// When mounted, the riding animation stops, the holder goes back to the character and the
		// clothing is reparented, all before the flag is cleared.
		if (PetManager.instance.isMounted) {
				MainCharacter.bc.StopAnimation("PetRiding");
				PetManager.instance.UnMountCoroutine();
				ClothingChanger.instance.ParentToBoyHolderInRoot();
				PetManager.instance.isMounted = false;
		}
		// This reparenting happens whether or not the pet was mounted.
		getPet.transform.parent = UIPets.instance.selectedPetSlot.transform;
	}
	}
	
	void UnMountCoroutine() {
		// Runs at once, not as a coroutine. It reattaches the holder at the character root's
		// origin with unit scale.
		Transform holder = MainCharacter.bc.boyHolderGO.transform;
		holder.parent = MainCharacter.tf;
		holder.localPosition = Vector3.zero;
		holder.localScale = Vector3.one;
		// Reset to running animation;
		MainCharacter.bc.ResetToRunningAnimation();
		// Workaround
		holder.localEulerAngles = new Vector3(0, 270.0f, 0);
		Debug.Log(holder.eulerAngles);
	}
}

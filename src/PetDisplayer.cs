/*
 * Shows the brought pet in the prepare scene and lets the arrow keys cycle through PetManager's
 * pets. The holder's parent, local position and rotation are recorded on enable, so DisplayPet and
 * UnMount can restore them after the boy has been mounted. Each switch hides the previous pet,
 * sets the new one as broughtPet and calls ShowMode one frame later.
 */
using UnityEngine;
using System.Collections;
public class PetDisplayer : MonoBehaviour {
	public static PetDisplayer instance;
	private Transform _origParent;
	private Vector3 _origLocPos;
	private Vector3 _eulerRot;
	
	void Awake(){
		instance = this;
	}
	
	void OnEnable(){
		_origParent = transform.parent;
		_origLocPos = transform.localPosition;
		_eulerRot = transform.eulerAngles;
		
		// With no manager or brought pet, nothing is shown, but the original placement is still
		// recorded.
		if (PetManager.instance == null || PetManager.instance.broughtPet == null)
			return;
		
		StartCoroutine(CallPetShowMode());
	}

	private PetCompanion _currentPetOnShow;

	private Animator _animator;
	
	void Update(){
		if (Input.GetKeyUp(KeyCode.RightArrow)){
			PetScroll();
		}else if (Input.GetKeyUp(KeyCode.LeftArrow)){
			PetScroll(false);
		}
	}
	
	public void UnMount(){
		transform.parent = _origParent;
		transform.localPosition = _origLocPos;
		transform.eulerAngles = _eulerRot;
	}
	
	private IEnumerator CallPetShowMode(){
		yield return new WaitForEndOfFrame();
		_currentPetOnShow = PetManager.instance.broughtPet;
		_currentPetOnShow.ShowMode(transform);
	}
		
	
	private void DisplayPet(PetCompanion showingPet){
		if (_currentPetOnShow != null){
			transform.parent = _origParent;
			transform.localPosition = _origLocPos;
			transform.eulerAngles = _eulerRot;
			_currentPetOnShow.gameObject.SetActive(false);
		}
						
		PetManager.instance.broughtPet = showingPet;
		StartCoroutine(CallPetShowMode());
	}	

	private void PetScroll(bool scrollUp = true){
		if (scrollUp){
			PetManager.instance.petIndex ++;
			// Wraps around: with 4 pets, right from index 3 goes to 0, and left from 0 goes to 3.
			if (PetManager.instance.petIndex >= PetManager.instance.pets.Count){
				PetManager.instance.petIndex = 0;
			}
		}else{
			PetManager.instance.petIndex --;
			if (PetManager.instance.petIndex < 0){
				PetManager.instance.petIndex = PetManager.instance.pets.Count-1;
			}
		}
				
		DisplayPet(PetManager.instance.pets[PetManager.instance.petIndex]);
	}	
}

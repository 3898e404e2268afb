/*
 * A UI slot that shows one owned pet. UpdateSlot loads the pet prefab from the "pets" bundle,
 * parents it under the slot and adds it to PetManager.pets. The level bar and label come from the
 * pet's PetGameItem. Clicking the slot swaps pets, and UpgradeMe opens the upgrade view.
 */
using UnityEngine;

public class UIPetSlot : MonoBehaviour {
	public UILabel petLabel;
	public GameObject equipBtn;
	public PetCompanion petCompanion;
	public UISprite levelProgress;
	
	public string prefabName = string.Empty;
	
	private string _nickName = "Greg";
	private bool _petShown = false;
	
	
	public PetGameItem petGameItem { get { return petCompanion.petGameItem; } }  
	
	// currently selected
	void OnEnable () {
		if (!petCompanion) return;
		petCompanion.ItemMode(transform);
		UpdateLevel();
	}
	
	public void UpdateSlot(PetGameItem pgi) {
		equipBtn.SetActive(false);
		// The index is zero-padded to three digits, so index 7 with name "Fox" gives "007Fox".
		name = pgi.index.ToString("D3") + pgi.name;
		PetSize ps = PetSize.Small;
		GameObject go = (GameObject) GameObject.Instantiate(AssetBundleManager.LoadPrefab("pets", pgi.name, true));
		
		petCompanion = go.GetComponent<PetCompanion>();
		petCompanion.transform.parent = transform;
		
		petCompanion.petGameItem = pgi;
		petCompanion.ItemMode(transform);
		PetManager.instance.pets.Add (petCompanion);
		
		UpdateLevel();
		_petShown = true;
	}
	
	public void UpdateLevel () {
		// The level is divided by five: level 3 fills 0.6 of the bar.
		float p = petGameItem.level / 5.0f;
		levelProgress.fillAmount = p;
		// The nickname lookup throws if petName is not a key in petDictionary.
		petLabel.text = "Lv." + petGameItem.level + " " + StringHelper.Localize(PetDatabase.petDictionary[petGameItem.petName].nickName) + " " + petGameItem.name;
	}
	
	public void UpgradeMe () {
		UIPets.instance.ShowPetUpgrade(petCompanion);
	}
	
	public void OnClick () {
		UIPets.instance.SwapPet(this);
	}
}

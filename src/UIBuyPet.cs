/*
 * Opens the pet shop through UIPets.
 */
using UnityEngine;

public class UIBuyPet : MonoBehaviour {

	public void BuyPet () {
		UIPets.instance.ShowPetShop();
	}

}

/*
 * Keeps the pet's power charge on a single PetController found by FindObjectOfType and mirrors it
 * on the gameplay power bar. InitPowerBar reads max and starting power from the brought pet; card
 * plays then feed UpdatePowerBar, which triggers the attack at max and resets.
 */
using UnityEngine;

public class PetController : MonoBehaviour {

	private static PetController _instance;

	public int maxPower{
		get;
		private set;
	}

	public int currentPower{
		get;
		private set;
	}

	public static PetCompanion currentPet{
		get{return PetManager.instance.broughtPet;}
	}
	public static PetGameItem petStats{
		get{return currentPet.petGameItem;}
	}

	public static void InitPowerBar(){
		if(currentPet == null){
			UIGamePlay.instance.TogglePetPowerBar(false);
			return;
		}
		instance.maxPower = petStats.maxPower;
		UpdatePowerBar(petStats.startingPower);
	}

	public static void UpdatePowerBar(CardBaseItem.CardColor cardColor, int amount = 1){
		if(currentPet == null){
			return;
		}
		int result = instance.currentPower;
		// color of the card same as pet, charge 3x amount of power
		if(petStats.petColor == cardColor){
			result += amount * 3;
		}else{
			result += amount;
		}
		
		if(result >= instance.maxPower){
			result = 0;
			PetManager.instance.AnimatePet(PetAction.Attack);
		}
		
		UpdatePowerBar(result);
	}

	public static void UpdatePowerBar(int amount = 1){
		if(currentPet == null){
			return;
		}
		instance.currentPower = amount;
		// Integer math scales the bar to 180 units at full power; for example 7 of 10 gives 126.
		// maxPower must be nonzero here.
		UIGamePlay.petPowerBar.SetDimensions(instance.currentPower * 180 / instance.maxPower, 29);
		UIGamePlay.petPowerText.text = instance.currentPower + "/" + instance.maxPower;
	}

	public static PetController instance
	{
		get
		{
			if (_instance == null) _instance = FindObjectOfType<PetController>();
			return _instance;
		}
	}
}

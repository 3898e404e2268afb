/*
 * Holds the pet catalog, buff table, egg prices and the player's owned pets in static collections.
 * Awake loads the buff, egg-cost and pet CSVs from Resources, then rebuilds owned pets from
 * PlayerPrefs keys OwnedPet0, OwnedPet1 and so on. The CSVs must load first, because building a
 * PetGameItem from saved strings looks up its base pet by id. An owned pet's list position is also
 * its PlayerPrefs slot, so every add appends and sets index to Count - 1. StaticReset empties the
 * static state for a fresh load.
 */
using UnityEngine;
using System.Collections.Generic;
public class PetDatabase : MonoBehaviour {

#region EnumerationFields and DefultConstants and Constant
	/// <summary>
	/// Built by ReadOwnedPets as id-level followed by a bar for each saved pet; for example, two
	/// pets give 3-1|7-2|.
	/// </summary>
	public static string validateChecksumStr;
	/// <summary>
	/// A negative value means no pet is selected, and currentPetGameItem then returns null.
	/// </summary>
	public static int currentPetIndex;
	public const string KEY_OWNED_PET = "OwnedPet";

	public static List<PetBaseItem> pets = new List<PetBaseItem>();
	public static Dictionary<string, PetBaseItem> petDictionary = new Dictionary<string, PetBaseItem>();
	public static Dictionary<string, PetBuffItem> petBuffDictionary = new Dictionary<string, PetBuffItem>();

	public static List<Cost> eggCosts = new List<Cost>();

	// runtime data
	public static List<PetGameItem> ownedPets = new List<PetGameItem>();
	public static int ownedPetCount{
		get{
			return ownedPets.Count;
		}
	}
	public static PetGameItem currentPetGameItem{
		get{
			if(currentPetIndex < 0){
				return null;
			}
			return ownedPets[currentPetIndex];
		}
	}

	public static PetDatabase instance;
#endregion

	void Awake(){
		instance = this;

		ReadPetBuffs();
		ReadEggPrices();
		ReadPets();
		ReadOwnedPets();
	}
	private void ReadPetBuffs(){
		TextAsset csvData = (TextAsset)Resources.Load("PetBuffDatabase") as TextAsset;
		string[] rows= CSVHelper.SplitCsvToRows(csvData, true,false);
		// Row 0 is the header and is skipped.
		for(int i = 1; i < rows.Length; ++i){
			string[] cols = CSVHelper.SplitCsvRowSimple(rows[i]);
			PetBuffItem petBuff = new PetBuffItem(cols);
		}
	}
	
	private void ReadEggPrices(){
		TextAsset csvData = Resources.Load<TextAsset>("PetEggCostDatabase");
		string[] rows = CSVHelper.SplitCsvToRows(csvData, true, false);
		
		for(int i = 1; i < rows.Length; ++i){
			string[] cols = CSVHelper.SplitCsvRowSimple(rows[i]);
			// Column 1 holds the currency type and column 2 the amount. Egg costs keep row order,
			// which GetEggCost relies on when it indexes by EggType.
			if(cols.Length < 3){continue;}
			
			ShopItemType type = (ShopItemType)CSVHelper.GetInt(cols[1], 0);
			int amount = CSVHelper.GetInt(cols[2],0);
			Cost cost = new Cost(type, amount);
			eggCosts.Add(cost);
		}
	}

	// read data from assets/resources and compose all the pets
	public static void ReadPets(){
		TextAsset csvData = (TextAsset)Resources.Load("PetDatabase") as TextAsset;
		string[] rows= CSVHelper.SplitCsvToRows(csvData, true,false);
		for(int i = 1; i < rows.Length; ++i){
			string[] cols = CSVHelper.SplitCsvRowSimple(rows[i]);
			PetBaseItem pet = new PetBaseItem(cols);	
		}
	}
	// read data from PlayerPrefs and compose owned pets
	private void ReadOwnedPets(){
		// Reads consecutive slots from 0 and stops at the first missing key, so a gap hides every
		// later slot.
		for(int i = 0; PlayerPrefs.HasKey(KEY_OWNED_PET + i); ++i){
			string [] col = PlayerPrefsX.GetStringArray(KEY_OWNED_PET+i);
			PetGameItem pet = AddOwnedPet(col);
			validateChecksumStr += pet.validateChecksumStr + "|";
		}
	}
	
	// compose owned pets from given strings
	public static PetGameItem AddOwnedPet(string[] cols){
		PetGameItem pet = new PetGameItem(cols);
		ownedPets.Add(pet);
		pet.index = ownedPets.Count-1;
		return pet;
	}
	
	// add a new pet from basepet items
	public static PetGameItem AddOwnedPet(PetBaseItem petItem){
		PetGameItem pet = new PetGameItem(petItem);
		ownedPets.Add(pet);
		pet.index = ownedPets.Count - 1;
		return pet;
	}

	// set the gamedatabase pet index to the new value as well as sync with server
	public void WriteCurrentPetIndex(int index, bool syncOnline = true){
		currentPetIndex = index;
		PlayerPrefs.SetInt("SELECTED_PET_INDEX", index);
		if(syncOnline){
			StartCoroutine(ServerManager.instance.PostActivePet());
		}
	}
	
	/// <summary>
	/// Searches the list linearly. An id of zero or less is logged but still searched, and an
	/// unmatched id logs an error and returns null.
	/// </summary>
	public static PetBaseItem GetPetItem(int id){
		if(id <= 0){
			Debug.LogError("PetDastabase : GetPetItem - id should be greater than zero!");
		}
		foreach(PetBaseItem p in pets){
			if (p.id == id)
			{
				return p;
			}
		}
		Debug.LogError("PetDatabase : GetPetItem - id was nout found in the PetDatabase!");
		return null;
	}

	public static PetBaseItem GetPetItemByName(string petName){
		foreach(PetBaseItem p in pets){
			if(p.petName == petName){
				return p;
			}
		}
		Debug.LogError("PetDatabase:GetPetItemByName - pet named "+petName+" doesn't exist in the PetDatabase.csv!");
		return null;
	}
	
	public static float GetPetBuffUpgradeRate(string petBuffName, string petName){
		// Throws for an unknown petName, because the lookup returns null. The rarity range's z
		// component is the rate. A matching buff with a rarity other than these three falls
		// through to the error log and 0.
		PetRarity rarity = GetPetItemByName(petName).petRarity;
		
		foreach(PetBuffItem p in petBuffDictionary.Values){
			if (petBuffName == p.buffName)
			{
				switch(rarity){
				case PetRarity.Common:
					return p.commonRange.z;
				case PetRarity.Rare:
					return p.rareRange.z;
				case PetRarity.Epic:
					return p.epicRange.z;
				}
			}
		}
		Debug.LogError("PetDatabase:GetPetBuff - pet buff name "+petBuffName+" doesn't exist in the PetBuffDatabase.csv!");
		return 0;
	}
	
	

	public static PetBuffItem GetPetBuff(string petBuffName){
		foreach(PetBuffItem p in petBuffDictionary.Values){
			if (petBuffName == p.buffName)
			{
				return p;
			}
		}
		Debug.LogError("PetDatabase:GetPetBuff - pet buff name "+petBuffName+" doesn't exist in the PetBuffDatabase.csv!");
		return null;
	}
	
	public static int totalCommonChance = 0;
	public static int totalRareChance = 0;
	
	/// <summary>
	/// Write saves under the last slot, so the item must be appended first.
	/// </summary>
	public static void WriteNewPet(PetBaseItem petItem){
		PetGameItem item =  new PetGameItem(petItem);
		ownedPets.Add(item);
		item.index = ownedPets.Count - 1;
		item.Write();

		if(Application.isPlaying){
			UIRewardAnimation.instance.PlayGetPet(item.name);
		}
	}

	public static Cost GetEggCost(EggType eggType){
		// An EggType past the number of loaded rows throws.
		return eggCosts[(int)eggType];
	}

	public static void StaticReset(){
		petBuffDictionary.Clear();
		eggCosts.Clear();
		petDictionary.Clear();
		pets.Clear();
		ownedPets.Clear();
		totalRareChance = 0;
		totalCommonChance = 0;
		validateChecksumStr = string.Empty;
	}
		
	[ContextMenu("ClearOwnedPets")]
	public static void ClearOwnedPets(){
		for(int i = 0; PlayerPrefs.HasKey(KEY_OWNED_PET + i); ++i){
			PlayerPrefs.DeleteKey(KEY_OWNED_PET+i);
		}
		ownedPets.Clear();
		PetManager.instance.broughtPet = null;
		currentPetIndex = -1;
		PlayerPrefs.DeleteKey("SELECTED_PET_INDEX");
	}

	[ContextMenu("PrintPets")]
	public void PrintPets(){
		if(pets.Count <= 0){
			ReadPets();
		}
		Debug.Log (string.Empty+pets.Count+" PetBaseItem in total:");
		foreach(PetBaseItem item in pets){
			Debug.Log(item);
		}
	}

	[ContextMenu("PrintOwnedPets")]
	public void PrintOwnedPets(){
		Debug.Log(string.Empty+ownedPets.Count+" owned pets in total:");
		foreach(PetGameItem item in ownedPets){
			Debug.Log(item);
		}
	}
	
	[ContextMenu("PrintCurrentPet")]
	public void PrintCurrentPet(){
		if(currentPetIndex >= 0){
			Debug.Log(string.Empty+currentPetIndex+": "+currentPetGameItem.name);
		}else{
			Debug.Log("No current pet selected");
		}
	}

	[ContextMenu("CatchThemAll")]
	public static void CatchThemAll(){
		// Rebuilds the owned slots from 0 in catalog order and writes each one as it is added.
		ClearOwnedPets();
		foreach(PetBaseItem item in pets){
			PetGameItem game = AddOwnedPet(item);
			game.Write();
		}
	}


	[ContextMenu("PrintPetBuffs")]
	void PrintPetBuffs(){
		if(petBuffDictionary.Count <= 0){
			ReadPetBuffs();
		}
		foreach(PetBuffItem item in petBuffDictionary.Values){
			Debug.Log (item);
		}
	}
}

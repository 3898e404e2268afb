/*
 * Parses one CSV row of pet data into a pet definition and registers it with PetDatabase. The
 * constructor reads columns in a fixed order, resolves buff names through PetDatabase.GetPetBuff,
 * adds its egg chances to the database totals, and adds itself to the pets list and name
 * dictionary. GeneratePetBuffStats and GenerateRandomExtraBuff later roll stat values from these
 * buff lists using the pet's rarity, and GetChance gives this pet's weight for an egg type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetBaseItem
{	
	public int id;
	public string petName;
	public string nickName;

	private const int PET_DATA_LENGTH = 7;
	public PetRarity petRarity = PetRarity.Common;
	public List<PetBuffItem> setBuffItems = new List<PetBuffItem>();
	public int randomBuffCount;
	public List<PetBuffItem> randomBuffItems = new List<PetBuffItem>();
	public int chanceCommon;
	public int chanceRare;
	public List<Cost> upgradeCost = new List<Cost>();
	public Vector3 boyPreparePosition = Vector3.zero;

	public CardBaseItem.CardColor petColor{ get; private set; }
	public int maxPower { get; private set; }
	public int startingPower { get; private set; }

	/// <summary>
	/// Column order: id, pet name, nickname, color, starting power, max power, rarity, set buffs,
	/// random buff count, random buffs, chances, upgrade costs; list columns are split on a pipe.
	/// </summary>
	public PetBaseItem(String[] cols)
	{
		int index = 0;
		// A row shorter than PET_DATA_LENGTH returns early, leaving defaults and never registering
		// the pet in PetDatabase.
		if (cols.Length < PET_DATA_LENGTH){
			return;
		}
		
		id = CSVHelper.GetInt(cols[index],0); ++index;
		petName = cols[index]; ++index;
		nickName = cols[index]; ++index;

		// Enum.Parse throws on a color name that isn't a CardColor member, and the match is case
		// sensitive.
		petColor = (CardBaseItem.CardColor)Enum.Parse(typeof(CardBaseItem.CardColor), cols[index]); ++index;
		startingPower = CSVHelper.GetInt(cols[index],0); ++index;
		maxPower = CSVHelper.GetInt(cols[index], 0); ++index;

		string rarity = cols[index]; ++index;
		// Only the exact strings Epic and Rare are recognized; anything else, including a blank
		// cell, becomes Common.
		if (rarity == "Epic"){
			petRarity = PetRarity.Epic;
		}else if (rarity == "Rare"){
			petRarity = PetRarity.Rare;
		}else{
			petRarity = PetRarity.Common;
		}
		
		
		SetPetBuffToList(setBuffItems, CSVHelper.GetStringArrayBy(cols[index], "|")); ++index;
		randomBuffCount = CSVHelper.GetInt(cols[index],0); ++index;
		SetPetBuffToList(randomBuffItems, CSVHelper.GetStringArrayBy(cols[index], "|")); ++index;
		
		// Expects two pipe-separated weights, common then rare, e.g. "10|5" gives chanceCommon 10
		// and chanceRare 5.
		string[] chances = CSVHelper.GetStringArrayBy(cols[index], "|"); ++index;
		chanceCommon = CSVHelper.GetInt(chances[0],0);
		chanceRare = CSVHelper.GetInt(chances[1],0);
		// These totals grow with each constructed pet and are never reduced here.
		PetDatabase.totalCommonChance += chanceCommon;
		PetDatabase.totalRareChance += chanceRare;
		
		SetUpgradeCosts(CSVHelper.GetStringArrayBy(cols[index], "|")); ++index;

		PetDatabase.pets.Add(this);
		// Dictionary.Add throws on a duplicate pet name, after the pet has already been added to
		// the list and totals.
		PetDatabase.petDictionary.Add(petName, this);
	}

	/// <summary>
	/// A null array adds nothing; otherwise each name is looked up in PetDatabase and appended in
	/// order.
	/// </summary>
	void SetPetBuffToList (List<PetBuffItem> petBuffs, string[] cols){
		if (cols == null){
			return;
		}
		
		foreach(string s in cols){
			petBuffs.Add(PetDatabase.GetPetBuff(s));
		}
	}

	public List<PetBuff> GeneratePetBuffStats(){
		List<PetBuff> petBuffs = new List<PetBuff>();

		foreach(PetBuffItem pbi in setBuffItems){
			// A fresh value is rolled for every set buff on each call, so repeated calls can give
			// different stats.
			PetBuff temp = new PetBuff(pbi.buffName, pbi.GetRandomStat(this.petRarity));
			petBuffs.Add(temp);
		}

		return petBuffs;
	}
	public List<PetBuff> GenerateRandomExtraBuff(){
		List<PetBuff> petBuffs = new List<PetBuff>();
		List<PetBuffItem> tempRandomBuff = new List<PetBuffItem>(this.randomBuffItems);

		// Draws randomBuffCount buffs without repeats by removing each pick from a copy; the count
		// must not exceed randomBuffItems.Count, since each draw indexes the shrinking copy.
		for (int i = 0, length = randomBuffCount; i < length; ++i){
			int randomIdx = UnityEngine.Random.Range(0, tempRandomBuff.Count);
			PetBuffItem pbi = tempRandomBuff[randomIdx];
			PetBuff temp = new PetBuff(pbi.buffName, pbi.GetRandomStat(this.petRarity));
			petBuffs.Add(temp);
			tempRandomBuff.Remove(pbi);
		}

		return petBuffs;
	}

	void SetUpgradeCosts(string[] cols){
		if (cols.Length <= 0){
			Debug.LogError("PetBaseItem:SetUpgradeCosts - Pet doesn't have any upgrade costs!");
		}

		foreach(string s in cols){
			// Each cost entry is amount-currency, e.g. "500-Gem" is 500 gems; any currency other
			// than Gem is read as Coin.
			string[] temp = CSVHelper.GetStringArrayBy(s, "-");
			int amount = CSVHelper.GetInt(temp[0], 0);
			ShopItemType type = ShopItemType.Coin;
			if (temp[1] == "Gem"){
				type = ShopItemType.Gem;
			}

			Cost cost = new Cost(type, amount);
			upgradeCost.Add(cost);
		}
	}

	public int GetChance(EggType eggType){
		switch(eggType){
		case EggType.Common:
			return chanceCommon;
		case EggType.Rare:
			return chanceRare;
		// Egg types other than Common and Rare give this pet zero weight.
		default:
			return 0;
		}
	}

	public override string ToString ()
	{
		string stringSetBuff = string.Empty;
		for (int i = 0; i < setBuffItems.Count; ++i){
			if (i > 0){
				stringSetBuff += "|";
			}
			stringSetBuff += setBuffItems[i].buffName;
		}
		
		string stringRandomBuff = string.Empty;
		for (int j = 0; j < randomBuffItems.Count; ++j){
			if (j > 0){
				stringRandomBuff += "|";
			}
			stringRandomBuff += randomBuffItems[j].buffName;
		}
		string stringCost = string.Empty;
		for (int c = 0; c < upgradeCost.Count; ++c){
			Cost cost = upgradeCost[c];
			if (c > 0){
				stringCost += "|";
			}
			// Costs print as amount followed by type, e.g. 500Gem, joined with pipes like the buff
			// names.
			stringCost += cost.amount.ToString() + cost.type.ToString();
		}

		return string.Format ("[PetBaseItem: id={0}, PetName={1}, PetRarity={2}, SetBuffs={3}, BonusBuffCount={4}, RandomBuffs={5}, ChanceCommon={6}, ChanceRare={7}, UpgradCost={8}]", id, petName,  petRarity,  stringSetBuff,  randomBuffCount,  stringRandomBuff,  chanceCommon,  chanceRare,  stringCost);
	}
}

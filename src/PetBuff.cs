/*
 * Per-rarity stat ranges for pet buffs, read from a CSV row, and the buff that the rolled value
 * produces. Each PetBuffItem registers itself in PetDatabase.petBuffDictionary under its name.
 * GetRandomStat rolls a float inside the range for the given rarity. PetBuff pairs a buff name
 * with one rolled modifier.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetBuffItem
{
	public string buffName = "Exp";
	const int PET_BUFF_DATA_LENGTH = 7;
	public Vector3 commonRange;
	
	public Vector3 rareRange;
	
	public Vector3 epicRange;
	
	public PetBuffItem(string[] cols)
	{
		// A row with fewer than seven columns keeps the default fields and is never registered.
		if (cols.Length < PET_BUFF_DATA_LENGTH)
			return;
		buffName = cols[1];
		commonRange = CSVHelper.GetVector2("|", cols[2], Vector3.zero); //commonMin, commonMax
		rareRange = CSVHelper.GetVector2("|", cols[3], Vector3.zero); //rareMin, rareMax
		epicRange = CSVHelper.GetVector2("|", cols[4], Vector3.zero); //epicMin, epicMax
		
		// Dictionary.Add throws on a repeated key, so each buff name may appear in only one row.
		PetDatabase.petBuffDictionary.Add(buffName, this);
	}
	
	/**
	 * Generates a random stat value using rarity
	 * */
	public float GetRandomStat(PetRarity rarity) {
		switch (rarity) {
			case PetRarity.Common:
				return Random.Range(commonRange.x, commonRange.y);
			
			case PetRarity.Rare:
				return Random.Range(rareRange.x, rareRange.y);
			
			case PetRarity.Epic:
				return Random.Range(epicRange.x, epicRange.y);
		}
		// Any rarity other than these three rolls 0.
		return 0;
	}
	public override string ToString ()
	{
		return string.Format ("[PetBuff: name={0}, common={1}, rare={2}, epic={3}]", buffName, commonRange, rareRange, epicRange);
	}
}

public class PetBuff {
	public float modifier = 0;
	public string buffName = "ExpUp";
	
	private static readonly List<string> FLOAT_MODIFIERS = new List<string>() {
		"ExpUp",
		"VisionUp",
		"CoinsUp",
		"SharkSaveUp",
		"AutoBridgeUp",
		"DodgeUp"
	};
	
	public PetBuff(string bName, float mod) {
		buffName = bName;
		modifier = mod;
	}
}

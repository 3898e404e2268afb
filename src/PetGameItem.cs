/*
 * Represents one owned pet's stats and buffs and converts them to and from the string array kept
 * in PlayerPrefs. petPrefsStringArray writes seven fixed fields, then the set buffs as
 * name=modifier, then a RandomBuffs marker, then the random buffs. The string constructor reads
 * that layout back, sorting each buff by whether the marker has been seen. Write and LevelUp save
 * under OwnedPet plus index, so index must match the pet's slot.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class PetGameItem {
	public int petID;
	public string petName;
	public CardBaseItem.CardColor petColor{
		get;
		private set;
	}
	public int maxPower{
		get;
		private set;
	}
	public int startingPower{
		get;
		private set;
	}
	public int level;
	public int exp;
	
	public List<PetBuff> petSetBuffs = new List<PetBuff>();
	public List<PetBuff> petRandomBuffs = new List<PetBuff>();
	public List<Cost> petUpgradeCosts = new List<Cost>();
	
	public int index;

	public string validateChecksumStr{
		// For example, id 3 at level 2 gives 3-2.
		get {return string.Empty+petID+"-"+level;}
	}
	
	public string name{
		get{
			return petName;
		}
	}

	public Cost upgradeCost{
		// Indexed by level, so the cost list needs an entry at the current level; a level 1 pet
		// reads the second entry.
		get{return petUpgradeCosts[level];}
	}
	
	public List<PetBuff> getPetBuffs{
		get{
			// set buffs are shown at the begining for consistency, then randoms
			List<PetBuff> result = new List<PetBuff>(petSetBuffs);		
			result.AddRange(petRandomBuffs);
			return result;
		}
	}

	/// <summary>
	/// Saves under the pet's own slot (its index in the owned pets).
	/// </summary>
	public void Write(){
		PlayerPrefsX.SetStringArray("OwnedPet" + index.ToString(), petPrefsStringArray);
	}
	
	// generate the string array for writing into Player Prefs
	public string[] petPrefsStringArray{
		get{
			List<string> result = new List<string>();
			
			result.Add (petID.ToString());
			result.Add (petName);
			result.Add (petColor.ToString());
			result.Add (string.Empty + maxPower);
			result.Add (string.Empty + startingPower);
			result.Add (level.ToString ());
			result.Add (exp.ToString ());
			foreach (PetBuff b in petSetBuffs)
			{
				result.Add (string.Join ("=", new string[] {b.buffName, b.modifier.ToString ()}));
			}
			result.Add ("RandomBuffs");
			foreach (PetBuff b in petRandomBuffs)
			{
				result.Add (string.Join ("=", new string[] {b.buffName, b.modifier.ToString ()}));
			}
			return result.ToArray();
		}
	}

	public PetGameItem(string[] cols){
		petID = CSVHelper.GetInt(cols[0], 0);
		petName = cols[1];
		// Enum.Parse throws if the saved name is not a CardColor member.
		petColor = (CardBaseItem.CardColor)System.Enum.Parse(typeof(CardBaseItem.CardColor), cols[2]);
		maxPower = CSVHelper.GetInt(cols[3], 0);
		startingPower = CSVHelper.GetInt(cols[4], 0);
		level = CSVHelper.GetInt(cols[5], 0);
		exp = CSVHelper.GetInt(cols[6], 0);
		// Costs come from the catalog rather than the save, so the pet CSV must already be loaded.
		petUpgradeCosts = PetDatabase.GetPetItem(petID).upgradeCost;
		petSetBuffs.Clear();
		petRandomBuffs.Clear();
		bool randomSetUp = false;
		// Fields from index 7 on are buffs; for example, A=1.5, RandomBuffs, B=2 gives one set
		// buff and one random buff.
		for(int i = 7; i < cols.Length; ++i){			
			string s = cols[i];
			
			if (s == "RandomBuffs"){
				randomSetUp = true;
			}else{
				string[] s2 = CSVHelper.GetStringArrayBy(s, "=");
				PetBuff p = new PetBuff(s2[0], CSVHelper.GetFloat(s2[1],0));
				if (!randomSetUp){
					petSetBuffs.Add(p);
				}else{
					petRandomBuffs.Add(p);
				}
			}
		}
		
	}

	public PetGameItem(PetBaseItem baseItem){
		petID = baseItem.id;
		petName = baseItem.petName;
		petColor = baseItem.petColor;
		startingPower = baseItem.startingPower;
		maxPower = baseItem.maxPower;		
		petUpgradeCosts = baseItem.upgradeCost;
		level = 1;
		exp = 0;
		petSetBuffs.Clear();
		petRandomBuffs.Clear();
		
		// New pets start at level 1 with 0 exp; random buffs are generated only while UIPets
		// reports extraBuffOn, and otherwise the list stays empty.
		petSetBuffs = baseItem.GeneratePetBuffStats();
		if (UIPets.instance.extraBuffOn){
			petRandomBuffs = baseItem.GenerateRandomExtraBuff();
		} 
	}

	public PetGameItem(PetBaseItem baseItem, int level){
		this.level = level;
	}
	
	public PetGameItem(int id, int level){		
		petID = id;
		this.level = level;
	}

	public override string ToString(){
		string petSetBuffString = string.Empty;
		
		
		for(int i = 0; i < petSetBuffs.Count; ++i){
			if(i > 0){ petSetBuffString += "|"; }
			PetBuff s = petSetBuffs[i];
			petSetBuffString += s.buffName;
			petSetBuffString += "="+s.modifier.ToString();
		}
		
		string petRandomBuffString = string.Empty;

		for(int i = 0; i < petRandomBuffs.Count; ++i){
			if(i > 0){ petRandomBuffString += "|"; }
			PetBuff s = petRandomBuffs[i];
			petRandomBuffString += s.buffName;
			petRandomBuffString += "="+s.modifier.ToString();
		}
		
		// Buffs here are joined with a bar, unlike the save format, which uses one array element
		// per buff.
		return string.Format("[PetGameItem: id={0}, PetName={1}, PetLevel={2}, PetColor={3}, StartingPower={4}, MaxPower={5}, SetBuffs={6}, RandomBuffs={7}", petID, petName, level, petColor, startingPower, maxPower, petSetBuffString, petRandomBuffString);
	}

	public void LevelUp(){
		// Saves right away, so the stored slot reflects the new level.
		level++;
		Write();
	}

}

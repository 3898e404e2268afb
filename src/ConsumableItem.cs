/*
 * Holds one consumable item built from a CSV row, together with its owned amount and ticked flag,
 * which are stored per id through PlayerPrefsX. The constructor parses the columns and then calls
 * Read, which restores the stored state and may claim a slot in the shared static tickedItems
 * array. Every change to amount or tick goes through a method that calls Write, so the stored
 * values follow the object. Purchase and Sell pair the amount change with a coin change through
 * CoinsGemsManager.
 */
using UnityEngine;

public class ConsumableItem 
{
	public const string KEY_CONSUMABLE_ITEM 			= "ConsumableItem";
	
	public int					id; // CSV readable
	public string 				name; // CSV readable
	public string 				description; // CSV readable
	public int					costCoins; // CSV readable
	/// <summary>
	/// Stays HP when column 4 holds none of the known type codes, because AssignProperyByType then
	/// assigns nothing.
	/// </summary>
	public Type					type = Type.HP; // CSV readable
	
	public string 				skill; // CSV readable
	public string				gameEvent; // CSV readable 
	public int 					effect; // CSV readable
	public float 				duration; // CSV readable
	public int					coolDown; // CSV readable
	
	public int					amount; // Locally stored, from storage
	public bool					isTicked; // Locally stored, from storage

	
	public enum Type {
		HP,
		MP,
		Skill,
		GameEvent

	}
	
	/// <summary>
	/// Shared selection of up to two items. Read fills slot 0 and then slot 1 in construction
	/// order; a third stored-as-ticked item finds both slots taken and keeps isTicked false.
	/// </summary>
	public static ConsumableItem[] tickedItems = new ConsumableItem[ConsumableItemDatabase.NUM_CONSUMABLE_ITEMS_IN_GAME];
	
	public string iconSpriteName {
		get {
			// For example, "Speed Up" becomes "speed_up".
			return name.ToLower().Replace(" ", "_");
		}
	}
	
	public string displayDescription {
		get {
			switch (type) {
			case ConsumableItem.Type.HP:
				// The localized text's placeholder gets the effect value for HP and MP items and
				// the duration for skill items; event items get no argument.
				return StringHelper.Localize(description, new string[]{""+effect});
			case ConsumableItem.Type.MP:
				return StringHelper.Localize(description, new string[]{""+effect});
			case ConsumableItem.Type.Skill:
				return StringHelper.Localize(description, new string[]{""+duration});
			case ConsumableItem.Type.GameEvent:
				return StringHelper.Localize(description);
			default:
				return string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Expects at least nine columns: 0 id, 1 name, 2 description, 3 cost, 4 type code, 5 effect, 6
	/// skill or event name, 7 duration, 8 cooldown.
	/// </summary>
	public ConsumableItem(string[] cols) {
		id = CSVHelper.GetInt(cols[0]);
		name = cols[1];
		description = cols[2];
		costCoins = CSVHelper.GetInt(cols[3]);
		AssignProperyByType(cols);
		coolDown = CSVHelper.GetInt(cols[8]);

		Read();
	}
	
	/// <summary>
	/// Copies everything except id, amount and isTicked, so the player's stored state on the
	/// existing object survives a reload.
	/// </summary>
	public void CloneFrom(ConsumableItem ci) {
		this.name = ci.name;
		this.description = ci.description;
		this.costCoins = ci.costCoins;
		this.type = ci.type;
		this.skill = ci.skill;
		this.effect = ci.effect;
		this.duration = ci.duration;
		this.gameEvent = ci.gameEvent;
		this.coolDown = ci.coolDown;
	}
			
	private void AssignProperyByType(string[] cols) {
		switch (cols[4]) {
		case "RH":
			this.type = Type.HP;
			this.effect = CSVHelper.GetInt(cols[5]);
			break;
		case "RM":
			this.type = Type.MP;
			this.effect = CSVHelper.GetInt(cols[5]);
			break;
		case "SK":
			this.type = Type.Skill;
			this.skill = cols[6];
			this.effect = CSVHelper.GetInt(cols[5]);
			this.duration = CSVHelper.GetFloat(cols[7]);
			break;
		case "EV":
			this.type = Type.GameEvent;
			this.gameEvent = cols[6];
			break;
		}
	}
	
	private void Read()
	{
		// The key is the constant plus the id, e.g. id 3 gives "ConsumableItem3"; the value is
		// [amount, "1" or "0"], as Write produces. Fewer than two entries leaves amount 0 and the
		// item unticked.
		string[] result = PlayerPrefsX.GetStringArray(KEY_CONSUMABLE_ITEM+id);
		if (result.Length >= 2)
		{
			amount 		= CSVHelper.GetInt(result[0],0);
			bool _isticked = CSVHelper.GetBool(result[1]);
			if(_isticked){
				if(tickedItems[0] == null){
					tickedItems[0] = this;
					isTicked = true;
				}
				else if(tickedItems[1] == null){
					tickedItems[1] = this;
					isTicked = true;
				}
			}
		}
	}
	
	public void Write() {
		string[] texts 	= new string[2] {""+amount, isTicked? "1" : "0"};
		PlayerPrefsX.SetStringArray(KEY_CONSUMABLE_ITEM+id, texts);
	}
	
	public void AddAmount(int addAmount = 1) {
		amount += addAmount;
		this.Write();
	}
	
	public void SpendAmount() {
		amount -= 1;
		// Running out clears the tick, so an empty item is no longer selected.
		if (amount <= 0) {
			isTicked = false;
		}
		this.Write();
	}
	
	public void Purchase(int buyAmount = 10) {
		// Cost times count, e.g. cost 5 and 10 items spend 50 coins.
		CoinsGemsManager.SpendCoins(costCoins*buyAmount);
		this.AddAmount(buyAmount);
	}
	
	public void Sell(int sellAmount = 10) {
		CoinsGemsManager.GainCoins(costCoins*sellAmount);
		// Selling adds a negative amount, so the stored count drops by sellAmount.
		this.AddAmount(-sellAmount);
	}
	
	public int GetCanBuyAmount(int buyAmount) {
		// Returns how many items the current coins cover, capped at buyAmount; e.g. 73 coins at
		// cost 5 covers 14, so a request for 10 gives 10.
		return Mathf.Min(Mathf.FloorToInt(CoinsGemsManager.GetCoins() / costCoins), buyAmount);
	}
	
	public void ToggleTicked(bool isNowTicked = true)
	{
		isTicked = isNowTicked;
		this.Write();
	}
	
	public override string ToString() {
		return string.Format ("[ConsumableItem: id={0}, name={1}, amount={2}, isTicked={3}]", id, name, amount, isTicked);
	}
}

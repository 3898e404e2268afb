/*
 * Two currencies: Coins is zero and Gems is one.
 */
using UnityEngine;

public enum CurrencyType {

	Coins,
	Gems
}

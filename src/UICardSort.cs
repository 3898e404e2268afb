/*
 * Each click sorts the library by sortBy in the current order, then flips the order, so clicks
 * alternate ascending and descending.
 */
using UnityEngine;

public class UICardSort : MonoBehaviour {
	public CardSortBy sortBy = CardSortBy.Rareness;
	private CardOrderBy orderBy = CardOrderBy.Accending;
	
	private void OnClick() {
		UILibrary.instance.StorageSort(sortBy, orderBy);
		
		if (orderBy == CardOrderBy.Accending) {
			orderBy = CardOrderBy.Descending;
		}
		else {
			orderBy = CardOrderBy.Accending;
		}
	}
}

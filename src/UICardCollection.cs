/*
 * Fills a scroll grid with one slot for every card in the database. It unlocks the slots whose ids
 * the player has collected and marks the rest as mystery. The grid is rebuilt only the first time
 * it is enabled, or when the collected count has grown since the last build.
 */
using UnityEngine;

public class UICardCollection : MonoBehaviour {

	public GameObject template;
	UILabel				libraryTotalLabel;
	Transform			leftPanelTrans;
	GameObject			sellPanelGO;
	
	int		prevItemsCollected	=	0;
	bool	initialized			=	false;
	void	OnEnable()
	{
		if (!initialized || CardCollection.numCardCollected > prevItemsCollected)
		{
			Reset();
			int j = 0;
			// Walks the sorted collected ids in step with the database ids, so each unlock check
			// is one comparison. With no collected card, no slot is unlocked.
			int playerItemId = CardCollection.numCardCollected > 0 ? CardCollection.collectedItemIDsSorted[0] : -1;
			for(int i = 0, iMax = CardDatabase.itemsTotal - 1; i <= iMax; i++)
			{
				GameObject go = NGUITools.AddChild(gameObject, template);
				// "D3" pads the index to three digits, so slot 7 is named CollectionSlot007.
				go.name = "CollectionSlot" + i.ToString("D3");
				UICardStaticSlot slot = go.GetComponent<UICardStaticSlot>();
				CardGameItem cgi = new CardGameItem(i);
				slot.item = cgi;
				slot.UpdateSlot();
				
				go.GetComponent<UIDragScrollView>().enabled = true;
				
				slot.isEnabled = true;
				if (i == playerItemId)
				{
					slot.ToggleLock(false);
					slot.ToggleDisableMask(false);
					// Mathf.Min keeps the index on the last collected id once all have been
					// matched. For collected ids [2,5], after the match at i = 5 the index is
					// clamped to 1, so the id stays 5 and no later i can match it.
					playerItemId = CardCollection.collectedItemIDsSorted[Mathf.Min(++j, CardCollection.numCardCollected - 1)];
				}
				else {
					slot.isMystery = true;
				}
			}
			GetComponent<UIGrid>().Reposition();
			
			transform.parent.GetComponent<UIScrollView>().ResetPosition();
			UIWorld.instance.FeedNumberHint(string.Empty + CardCollection.numCardCollected + " / " + CardDatabase.itemsTotal);
			initialized = true;
			prevItemsCollected = CardCollection.numCardCollected;
		}
	}
	
	void Reset()
	{
		var children = new System.Collections.Generic.List<Transform>();
		foreach(Transform child in transform) children.Add(child);
		foreach(Transform child in children) {
			// Children are detached before Destroy because Unity destroys them only at the end of
			// the frame, and the following Reposition would otherwise still lay them out.
			child.parent = null;
			Destroy(child.gameObject);
		}
	}
}

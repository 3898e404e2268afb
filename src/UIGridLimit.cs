/*
 * On non-default screens, makes the grid hold exactly maxPerLine × numRows children. It deletes
 * extras from the end or clones the first child with numbered names, repositions if the count
 * changed, and then removes itself.
 */
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class UIGridLimit : MonoBehaviour
{
	public int numRows = 1;
	
	void Awake()
	{
		if (UIHelper.isNotDefaultScreen) {
			if (transform.childCount <= 0) {
				Debug.LogWarning("At least one item is needed for UIGridLimit at " + name);
			} else {
				UIGrid uiGrid = GetComponent<UIGrid>();
				
				int maxItemCount = uiGrid.maxPerLine * numRows;
				bool needReposition = (transform.childCount != maxItemCount);
				
				while (transform.childCount > maxItemCount) {
					Transform child = transform.GetChild(transform.childCount - 1);
					// Destroy only happens at the end of the frame, so the child is detached first
					// to make childCount drop at once and let the loop end.
					child.parent = null;
					Destroy(child.gameObject);
				}
				
				if (transform.childCount < maxItemCount) {
					Transform firstChild = transform.GetChild(0);
					// Example: first child "Item00" gives base "Item" and 2 digits, so the next
					// clone is named "Item01".
					string itemName = firstChild.name.TrimEnd(new char[]{'0'});
					int totalDigit = firstChild.name.Length - itemName.Length;
					while (transform.childCount < maxItemCount) {
						GameObject go = NGUITools.AddChild(gameObject, firstChild.gameObject);
						go.name = itemName + (transform.childCount - 1).ToString("D" + totalDigit);
					}
				}
				
				if (needReposition) {
					uiGrid.Reposition();
				}
			}
		}
		
		Destroy(this);
	}
}

/*
 * Springs a scroll view so the chosen grid item comes to the centre. Items among the first
 * skipHead instead spring to a fixed top offset, and items among the last skipTail spring to a
 * fixed end position. The scroll direction and cell size come from the scroll view's movement axis
 * in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(UIScrollView))]
public class UICenterNoHeadTrail : MonoBehaviour
{
	public int skipHead = 2;
	public int skipTail = 2;
	public int topOffset = 128;
	
	public bool debugMode;

	private UIPanel uiPanel;
	private UIGrid uiGrid;
	
	private Vector3 dir;
	
	private float itemDimension;	// width or height of each item
	
	private int lastCenterItemIndex = -1;
	
	private void Awake()
	{
		if (uiGrid == null) {
			uiGrid = GetComponentInChildren<UIGrid>();
		}
		
		if (uiGrid == null) {
			Debug.LogWarning("UICenterNoHeadTrail: Cannot find UIGrid at " + name);
			return;
		}

		uiPanel = GetComponent<UIPanel>();

		UIScrollView uiScrollView = GetComponent<UIScrollView>();
		dir = (uiScrollView.movement == UIScrollView.Movement.Horizontal) ? Vector3.right : Vector3.up;
		itemDimension = (uiScrollView.movement == UIScrollView.Movement.Horizontal) ? uiGrid.cellWidth : uiGrid.cellHeight;
	}
	
	public void Center(int itemIndex)
	{
		if (debugMode) Debug.Log("UICenterNoHeadTrail:Center(" + itemIndex + ")");
		
		if (itemIndex < 0) {
			return;
		}
		
		int itemCount = uiGrid.transform.childCount;
		if (itemIndex >= itemCount) {
			return;
		}
		
		// Example: 10 items, skips of 2 and cellWidth 100. Index 0 or 1 goes to dir × 128. Index 8
		// or 9 goes to dir × 750, from 100 × 7.5. Index 3 goes to its own centred position.
		if (itemIndex < skipHead) {
			SpringPanel.Begin(gameObject, dir * topOffset, 6f);
		}
		
		else if (itemIndex >= (itemCount - skipTail)) {
			SpringPanel.Begin(gameObject, dir * itemDimension * (itemCount - skipTail - 0.5f), 6f);
		}
		
		else {
			// The child's position is turned into this transform's local space and negated, so the
			// panel shifts that child onto its origin.
			Vector3 localPos = -transform.InverseTransformPoint(uiGrid.transform.GetChild(itemIndex).position);
			SpringPanel.Begin(gameObject, localPos, 6f);
		}
		
		// Only indexes inside the range get stored, and CenterAgain replays the stored one.
		lastCenterItemIndex = itemIndex;
	}
	
	[ContextMenu("CenterAgain")]
	void CenterAgain()
	{
		Debug.Log("Last center item index: " + lastCenterItemIndex);
		
		Center(lastCenterItemIndex);
	}
}

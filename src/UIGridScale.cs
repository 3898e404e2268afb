/*
 * Widens a grid for the screen ratio against the 1.6 baseline, by growing cellWidth or by fitting
 * more items per line. It then repositions the grid and shifts it so the row is centred on the
 * parent's origin, then removes itself.
 */
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class UIGridScale : MonoBehaviour
{
	public enum Method {
		CellWidth,
		MaxPerLine
	}
	
	public enum Scale {
		Absolute,
		Relative
	}
	
	public Scale scale;
	public Method method;
	
	
	void Awake()
	{
		if (UIHelper.isNotDefaultScreen) {
			UIGrid uiGrid = GetComponent<UIGrid>();
			
			float tempCellWidth = uiGrid.cellWidth;
			
			if (method == Method.CellWidth) {
				if (scale == Scale.Absolute) {
					// Example: ratio 1.775 and 4 per line add 800 × 0.175 / 4 = 35 to each cell.
					uiGrid.cellWidth += Mathf.RoundToInt(800 * (UIHelper.screenRatio - 1.6f) / uiGrid.maxPerLine);
				} else {
					uiGrid.cellWidth = Mathf.RoundToInt(uiGrid.cellWidth * (1 + (UIHelper.screenRatio - 1.6f) / 1.6f));
				}
			} else {
				// The row width is the original cell width × count + 50. Example: 200 × 4 + 50 =
				// 850. Absolute at 1.775 gives (140 + 850) / 200, floored to 4. Relative gives
				// about 4.71, floored to 4.
				float maxWidthPixels = tempCellWidth * uiGrid.maxPerLine + 50;
				if (scale == Scale.Absolute) {
					uiGrid.maxPerLine = Mathf.FloorToInt((800 * (UIHelper.screenRatio - 1.6f) + maxWidthPixels) / uiGrid.cellWidth);
				} else {
					uiGrid.maxPerLine = Mathf.FloorToInt(maxWidthPixels * UIHelper.screenRatio / 1.6f / uiGrid.cellWidth);
				}
			}
			
			uiGrid.Reposition();
			
			// Sets x to -(maxPerLine − 1) / 2 × cellWidth; four cells of 200 give -300.
			transform.localPosition += Vector3.right * (-transform.localPosition.x - (uiGrid.maxPerLine - 1f) / 2 * uiGrid.cellWidth);
		}
		
		Destroy(this);
	}
}

/*
 * Changes the width (z) of a panel's clip region for the screen ratio against 1.6. scaleUpOnly
 * skips narrower screens and doNotScaleUp skips wider ones; those early returns leave the
 * component attached.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIPanelScale : MonoBehaviour
{
	public enum Scale {
		Absolute,
		Relative
	}
	
	public Scale scale;
	public bool scaleUpOnly = false;
	public bool doNotScaleUp = false;
	[Range(0f, 1f)]
	public float factor = 1.0f;
	
	
	void Awake()
	{
		if (UIHelper.isNotDefaultScreen) {
			if (scaleUpOnly && UIHelper.screenRatio < 1.6f) {
				return;
			}
			if (doNotScaleUp && UIHelper.screenRatio > 1.6f) {
				return;
			}
			
			UIPanel uiPanel = GetComponent<UIPanel>();
			
			float tempWidth = uiPanel.baseClipRegion.z;
			
			if (scale == Scale.Absolute) {
				// Example: ratio 1.5 with factor 1 takes 80 off the width. Relative applies factor
				// only below 1.6.
				uiPanel.baseClipRegion += new Vector4(0, 0, 1, 0) * (800 * (UIHelper.screenRatio - 1.6f) * factor);
			} else {
				uiPanel.baseClipRegion += new Vector4(0, 0, 1, 0) * (tempWidth * UIHelper.screenRatio / 1.6f * (UIHelper.screenRatio < 1.6f ? factor : 1) - tempWidth);
			}
		}
		
		Destroy(this);
	}
}

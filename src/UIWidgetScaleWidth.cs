/*
 * Resizes a widget's width for the screen ratio against 1.6 on non-default screens, then removes
 * itself.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class UIWidgetScaleWidth : MonoBehaviour
{
	public enum Scale {
		Absolute,
		Relative
	}
	
	public Scale scale = Scale.Relative;
	public float factor = 1.0f;
	
	void Start()
	{
		if (UIHelper.isNotDefaultScreen) {
			if (scale == Scale.Absolute) {
				GetComponent<UIWidget>().width += Mathf.RoundToInt(800 * (UIHelper.screenRatio - 1.6f) * factor);
			} else {
				// Example: width 300 at ratio 1.775 with factor 1 becomes round(300 × 1.109) =
				// 333.
				GetComponent<UIWidget>().width = Mathf.RoundToInt(GetComponent<UIWidget>().width * (1f + (UIHelper.screenRatio - 1.6f) / 1.6f * factor));
			}
		}
		
		Destroy(this);
	}
}

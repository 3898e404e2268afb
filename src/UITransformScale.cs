/*
 * On non-default screens, shrinks the scale: by ratio / 1.6 when the ratio is below 1.6, or by 0.9
 * on 16:9 with isFitSixteenToNine set. Then removes itself.
 */
using UnityEngine;
using ArabicSupport;
using RenmeVia;

public class UITransformScale : MonoBehaviour
{
	public bool isFitSixteenToNine = false;
	
	void Start()
	{
		Rescale();
	}
	
	private void Rescale()
	{
		if (UIHelper.isNotDefaultScreen) {
			if (UIHelper.screenRatio > 1.6f) {
				if (UIHelper.screenAspect == ScreenAspect.SixteenToNine && isFitSixteenToNine) {
					transform.localScale *= 0.9f;
				}
			} else {
				// Example: ratio 1.333 scales by about 0.833.
				transform.localScale *= (UIHelper.screenRatio / 1.6f);
			}
		}
		
		Destroy(this);
	}
}

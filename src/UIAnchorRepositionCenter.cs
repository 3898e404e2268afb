/*
 * On non-default screens, moves the object outward on the side its x already lies by half of
 * (screenRatio × 800 − 1260). Example: ratio 1.775 moves it 80. Then removes itself.
 */
using UnityEngine;

public class UIAnchorRepositionCenter : MonoBehaviour
{
	void Awake()
	{
		if (UIHelper.isNotDefaultScreen) {
			float screenMaxWidthPixels = UIHelper.screenRatio * 800;
			float extraWidthPixels = screenMaxWidthPixels - 1260;
			transform.localPosition += Vector3.right * (Mathf.Sign(transform.localPosition.x) * extraWidthPixels / 2);
		}
		
		Destroy(this);
	}
}

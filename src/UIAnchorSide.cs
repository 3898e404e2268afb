/*
 * On non-default screens, re-anchors the object to the left or right screen edge and keeps its
 * distance from the ±640 edge of the default layout. Then the component removes itself.
 */
using UnityEngine;

public class UIAnchorSide : MonoBehaviour
{
	public enum Side {
		Auto,
		Left,
		Right
	}
	
	public enum Position {
		Absolute,
		Relative
	}

	
	public Side side = Side.Auto;
	public Position position = Position.Relative;
	
	
	void Awake()
	{
		if (UIHelper.isNotDefaultScreen) {
			Vector3 tempPosition = transform.localPosition;
			
			if (side == Side.Auto) {
				side = (tempPosition.x <= 0) ? Side.Left : Side.Right;
			}
			
			// Example: Left side with x = -600 gives offset 40. Relative at ratio 1.775 scales it
			// to about 44.4. If screenWidthPixels is 1420, the pivot is 710 and x becomes -665.6.
			float offset = tempPosition.x - ((side == Side.Left) ? -1 : 1) * 640;
			if (position == Position.Relative) {
				offset *= UIHelper.screenRatio / 1.6f;
			}
			
			tempPosition = Vector3.Scale(tempPosition, new Vector3(0, 1, 1));
			
			int pivotPosition = Mathf.RoundToInt((UIHelper.screenWidthPixels) / 2);
			transform.localPosition = tempPosition + Vector3.right * ((side == Side.Left ? -1 : 1) * pivotPosition + offset);
		}
		
		Destroy(this);
	}
}

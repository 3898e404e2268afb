/*
 * On non-default screens with a ratio of 1.335 or less, moves the object to x = xPos unless xPos
 * is 0, then removes itself.
 */
using UnityEngine;

public class UIiPadPosition : MonoBehaviour
{
	public int xPos = 0;
	
	void Start()
	{
		if (UIHelper.isNotDefaultScreen && UIHelper.screenRatio <= 1.335f && xPos != 0) {
			transform.localPosition += Vector3.right * (xPos - transform.localPosition.x);
		}
		
		Destroy(this);
	}
}

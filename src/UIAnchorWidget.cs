/*
 * On non-default screens, Start moves the object to one edge of a widget, inset by offset. The
 * widget is the parent's UIWidget unless one is assigned. Only the axis for that side changes,
 * then the component removes itself.
 */
using UnityEngine;

public class UIAnchorWidget : MonoBehaviour
{
	public enum Side {
		Top,
		Left,
		Right,
		Bottom
	}
	
	public UIWidget anchorWidget;
	public Side side = Side.Left;
	public float offset = 0;
	
	
	void Awake()
	{
		if (anchorWidget == null) {
			anchorWidget = transform.parent.GetComponent<UIWidget>();
		}
	}
	
	
	void Start()
	{
		if (UIHelper.isNotDefaultScreen && anchorWidget != null) {
			switch (side) {
			case Side.Top:
				transform.localPosition = new Vector3(transform.localPosition.x, anchorWidget.height / 2 - offset, transform.localPosition.z);
				break;
			case Side.Left:
				// Example: widget width 400 and offset 20 give x = -180. Width is an int, so an
				// odd width such as 401 is halved to -200.
				transform.localPosition = new Vector3(-anchorWidget.width / 2 + offset, transform.localPosition.y, transform.localPosition.z);
				break;
			case Side.Right:
				transform.localPosition = new Vector3(anchorWidget.width / 2 - offset, transform.localPosition.y, transform.localPosition.z);
				break;
			case Side.Bottom:
				transform.localPosition = new Vector3(transform.localPosition.x, -anchorWidget.height / 2 + offset, transform.localPosition.z);
				break;
			}
		}
		
		Destroy(this);
	}
}

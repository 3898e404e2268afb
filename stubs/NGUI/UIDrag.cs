// Stands in for NGUI's dragging: UIDragObject (moves its target by the drag) and UIDragDropItem
// (the item follows the drag and is released onto the object under the pointer). They act on
// the drag messages OnDragStart, OnDrag(Vector2) and OnDragEnd, as UICamera sends them.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	public Transform target;
	// Scales the drag on each axis (0 locks that axis).
	public Vector3 dragMovement = Vector3.one;

	void OnDrag(Vector2 delta)
	{
		if (enabled && target != null) target.localPosition += Vector3.Scale(new Vector3(delta.x, delta.y, 0f), dragMovement);
	}
}

public class UIDragDropItem : MonoBehaviour
{
	bool mDragging;
	Vector3 mStartPosition;

	protected virtual void OnDragStart()
	{
		if (!enabled) return;
		mDragging = true;
		mStartPosition = transform.localPosition;
	}

	void OnDrag(Vector2 delta) { if (mDragging) OnDragDropMove(delta); }

	void OnDragEnd() { if (mDragging) OnDragDropRelease(UICamera.hoveredObject); }

	protected virtual void OnDragDropMove(Vector2 delta)
	{
		transform.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	// The item goes back to where the drag began; what the drop means is the subclass's part.
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mDragging = false;
		transform.localPosition = mStartPosition;
	}
}

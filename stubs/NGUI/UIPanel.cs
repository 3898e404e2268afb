// Stands in for NGUI's UIPanel (draw depth, clipping mode and the clip region that scroll views move
// through) and UIDrawCall's Clipping modes. Nothing is drawn or clipped.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] int mDepth = 0;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	// Clip region in the panel's space: centre (x, y) and size (z, w).
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	// The centre of the visible area in the panel's space.
	internal Vector3 clipCenter { get { return new Vector3(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, 0f); } }

	// Moves the panel by a local offset and its clip region the other way, so the area it shows
	// scrolls over its content (what scroll views and springs do).
	internal void MoveBy(Vector3 delta)
	{
		transform.localPosition += delta;
		mClipOffset = new Vector2(mClipOffset.x - delta.x, mClipOffset.y - delta.y);
	}
}

public class UIDrawCall
{
	public enum Clipping { None, SoftClip, ConstrainButDontClip }
}

/*
 * Widens a tk2d sliced sprite from its starting width to xMax times the vision buff over duration
 * seconds each time it is enabled. It can keep a BoxCollider's width in step, and it snaps back to
 * the starting width when disabled.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSlicedSprite))]
public class SlicedSpriteExtendAnimation : MonoBehaviour {
	tk2dSlicedSprite mySlicedSprite;
	BoxCollider myCollider;
	float pixelToColliderRatio = 1f;
	float xInit;
	float xDiff;	// use to make this auto stop
	public bool autoMatchCollider = true;
	public float xMax = 1200f;
	public float duration = 1f;	// duration it took to scale up

	void Awake () {
		mySlicedSprite = GetComponent<tk2dSlicedSprite>();
		myCollider = GetComponent<BoxCollider>();
		xInit = mySlicedSprite.dimensions.x;
		if (autoMatchCollider){
			// Pixels per collider unit, measured once from the starting sizes.
			pixelToColliderRatio = xInit / myCollider.size.x;
		}
	}
	
	void OnEnable () {
		// A target at or below the starting width gives an xDiff of zero or less, and Update then
		// does nothing.
		xDiff = xMax*BuffManager.visionBuff - xInit;
	}
	
	void Update () {
		if (xDiff > 0){
			// Grows at a constant rate. With xInit 200, xMax 1200, buff 1 and duration 1, xDiff is
			// 1000 and the width grows 1000 per second; the final step can pass the target
			// slightly.
			mySlicedSprite.dimensions += new Vector2(Time.deltaTime/duration*xDiff, 0);
			if (autoMatchCollider){
				float value = mySlicedSprite.dimensions.x / pixelToColliderRatio;
				myCollider.size = new Vector3(value, myCollider.size.y, myCollider.size.z);
				// Putting the centre at half the width keeps the collider's left edge at local x =
				// 0, so it grows only to the right.
				myCollider.center = new Vector3(value / 2.0f, myCollider.center.y, myCollider.center.z);
			}
			if (mySlicedSprite.dimensions.x >= xMax*BuffManager.visionBuff){
				xDiff = 0f;
			}
		}
	}
	void OnDisable () {
		mySlicedSprite.dimensions = new Vector2(xInit, mySlicedSprite.dimensions.y);
		if (autoMatchCollider){
			myCollider.size = new Vector2(xInit/pixelToColliderRatio, myCollider.size.y);
		}
	}
	[ContextMenu("PrintXDiff")]
	void PrintXDiff () {
		Debug.Log(xDiff);
	}
}

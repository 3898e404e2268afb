// Stands in for NGUI's UICamera (its touch records and the object that gets every UI event as
// well) and UIAnchor (the camera it anchors to). No rays are cast: nothing is drawn, so a touch
// is over the UI only when the host says which object it is on.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		// The UI object under the touch, if any.
		public GameObject current;
		public bool isOverUI { get { return current != null; } }
	}

	public static GameObject genericEventHandler;
	// The UI object under the pointer (where a drag is released).
	public static GameObject hoveredObject;

	static readonly Dictionary<int, MouseOrTouch> touches = new Dictionary<int, MouseOrTouch>();

	// The record of the touch with that id, made on first use.
	public static MouseOrTouch GetTouch(int id)
	{
		MouseOrTouch t;
		if (!touches.TryGetValue(id, out t)) touches[id] = t = new MouseOrTouch();
		return t;
	}
}

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}

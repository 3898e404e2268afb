// Stands in for NGUI's NGUITools: the helpers the game calls (AddChild, Destroy, FindInParents,
// and the Transform extension DestroyChildren).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	// A copy of the prefab under the parent, at the parent's origin, on the parent's layer.
	// With no parent the copy is made at the scene's root.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// Detached at once (so it no longer counts as a child), destroyed at the end of the frame.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj != null) Object.DestroyImmediate(obj);
	}

	public static void DestroyChildren(this Transform t)
	{
		while (t.childCount > 0) Destroy(t.GetChild(0).gameObject);
	}

	// The T on the object itself or on its nearest parent that has one.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T found = NGUIInternal.Get<T>(t.gameObject);
			if (found != null) return found;
		}
		return null;
	}
}

// Helpers shared by these stand-ins (not part of NGUI).
static class NGUIInternal
{
	// The T on go, if any (GetComponent on a scene placeholder would add one).
	internal static T Get<T>(GameObject go) where T : Component
	{
		T[] found = go.GetComponents<T>();
		return found.Length > 0 ? found[0] : null;
	}

	internal static List<Transform> Active(Transform parent)
	{
		var list = new List<Transform>();
		foreach (Transform t in parent) if (t.gameObject.activeSelf) list.Add(t);
		return list;
	}

	// False when a collider of go is off (a click can't reach it then).
	internal static bool ColliderOn(GameObject go)
	{
		foreach (Collider c in go.GetComponents<Collider>()) if (!c.enabled) return false;
		return true;
	}

	// The bounds of the active widgets under root, in the space of `space`.
	internal static bool Bounds(Transform space, Transform root, out Vector3 min, out Vector3 max)
	{
		min = new Vector3(float.MaxValue, float.MaxValue, 0f);
		max = new Vector3(float.MinValue, float.MinValue, 0f);
		bool any = false;
		foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			Vector3 a, b;
			w.LocalCorners(out a, out b);
			foreach (Vector3 c in new[] { a, b, new Vector3(a.x, b.y, 0f), new Vector3(b.x, a.y, 0f) })
			{
				Vector3 p = space.InverseTransformPoint(w.transform.TransformPoint(c));
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), 0f);
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), 0f);
			}
			any = true;
		}
		return any;
	}
}

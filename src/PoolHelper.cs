/*
 * Finds the object that sits directly under a pool container by walking up a transform's
 * ancestors, then looks for a PropObject on that object or beneath it.
 */
using UnityEngine;
using PathologicalGames;

public static class PoolHelper
{
	
	public static Transform FindPoolObjectParent(Transform tf)
	{
		Transform parent = tf.parent;
		if (parent == null)
		{
			return null;
		}
		string parentName = tf.parent.name;
		if (parentName == "ObjectsPool" || parentName == "LootsPool" || parentName == "MonstersPool")
		{
			return tf;
		}
		// A transform outside any pool climbs until its parent is the root and then yields null.
		if (tf.parent == tf.root)
		{
			return null;
		}
		// Example: Mesh under Prop under MonstersPool recurses once with Prop, whose parent is a
		// pool, so Prop is returned.
		return FindPoolObjectParent(tf.parent);
	}
	
	public static PropObject FindPropObject(Transform tf, bool includeInactive = false) 
	{
		PropObject propObject = null;
		Transform root = FindPoolObjectParent(tf);
		if (root == null)
		{
			return null;
		}
		if ((bool) (propObject = root.GetComponent<PropObject>()))
		{
			return propObject;
		}
		// The inactive search takes the first match in the list it returns.
		if (includeInactive)
		{
			PropObject[] propObjects = root.GetComponentsInChildren<PropObject>(true);
			if (propObjects.Length <= 0)
			{
				return null;
			}
			return propObjects[0];
		}
		// Without includeInactive, inactive children are skipped and null comes back when nothing
		// matches.
		if ((bool) (propObject = root.GetComponentInChildren<PropObject>()))
		{
			return propObject;
		}
		return propObject;
	}
	
}

/*
 * Static helpers that act on a transform's direct children: they destroy, deactivate, rename, show
 * or hide them, or remove one component type from each.
 */
using UnityEngine;

public static class TransformHelper
{
    public static void DestroyChildren(Transform tf)
    {
        // Destroy is deferred to the end of the frame. Without unparenting, childCount would never
        // drop and this loop would not end.
        while (tf.childCount > 0)
        {
            Transform child = tf.GetChild(0);
            child.parent = null; // Important to prevent unexpected behaviour during current frame.
            Object.Destroy(child.gameObject);
        }
    }
    
    public static void DisableChildren(Transform tf)
    {
		foreach (Transform child in tf)
		{
			child.gameObject.SetActive(false);
		}
    }
	
	public static void RenameChildren(Transform tf, string newName)
	{
		foreach (Transform child in tf)
		{
			child.name = newName;
		}
	}
	
	public static void ToggleChildren(Transform tf, bool isShown = true)
	{
		foreach (Transform child in tf)
		{
			child.gameObject.SetActive(isShown);
		}
	}
	
	public static void DestroyComponents<T>(Transform tf)
		where T : Component
	{
		foreach (Transform child in tf)
		{
			// Only direct children are checked, and only one T component is taken from each.
			T component = child.GetComponent<T>();
			if (component != null)
			{
				Object.Destroy(component);
			}
		}
	}
}

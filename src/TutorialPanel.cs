using UnityEngine;

/// <summary>
/// The one hint panel (children "Hand" and "Text") that tutorial pages and trigger stones borrow:
/// they move it under what they point at and Toggle it. Toggling it off brings it back under its
/// holder, so it is not destroyed with the object it was lent to.
/// </summary>
public class TutorialPanel : MonoBehaviour
{
	private static TutorialPanel instance;
	private Transform homeParent;

	public static GameObject panel
	{
		get
		{
			if (instance == null)
			{
				// No panel in the scene: made from the tutorials bundle.
				GameObject prefab = AssetBundleManager.LoadPrefab("tutorials", "TutorialPanel");
				if (prefab == null)
					return null;
				GameObject go = Instantiate(prefab) as GameObject;
				go.name = "TutorialPanel";
				if (go.GetComponent<TutorialPanel>() == null)
					go.AddComponent<TutorialPanel>();
			}
			return instance != null ? instance.gameObject : null;
		}
	}

	void Awake()
	{
		instance = this;
		homeParent = transform.parent;
	}

	public static void Toggle(bool isShown = true)
	{
		if (isShown)
		{
			GameObject go = panel;
			if (go != null)
				go.SetActive(true);
		}
		else if (instance != null)
		{
			// Only brings back a panel that exists; hiding never makes one.
			instance.transform.parent = instance.homeParent;
		}
	}
}

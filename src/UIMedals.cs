/*
 * Runs the medal list screen through static methods on a single instance set in Awake, so a static
 * call made before that Awake fails. Toggle(true) activates and positions the panel, then
 * Initialize clears the grid and fills it with one UIMedalRow per medal: obtained medals first,
 * then displayed ones not yet obtained. Hide closes the panel and returns to the main menu, and
 * isShown keeps a repeated show or hide call from acting twice.
 */
using UnityEngine;

public class UIMedals : MonoBehaviour
{	
	public static UIMedals instance;
	public GameObject medalRowPrefab;
	public UILabel medalsCountLabel;
	public UIGrid uiGrid;

	public bool debugMode = false;
	
	/// <summary>
	/// Set true only by Initialize and false by Toggle(false).
	/// </summary>
	private bool isShown;

	
	void Awake()
	{
		instance = this;
	}

	// Call this when we need normal ui
	public static void Toggle(bool isShowing = true)
	{
		if (instance.debugMode)
		{
			Debug.Log("UIMedal:Toggle(" + isShowing + ")");
		}
		if (isShowing)
		{
			if (instance.isShown)
			{
				return;
			}
			instance.gameObject.SetActive(true);
			
			Vector3 pos = instance.transform.localPosition;
			// Keeps the current z and places the panel at (0, -55).
			pos = new Vector3(0, -55, pos.z);
			instance.transform.localPosition = pos;
			
			Initialize();
		}
		else
		{
			if (!instance.isShown)
			{
				return;
			}
			instance.DisableDelay();
			instance.isShown = false;
		}
	}
	
	public void DoHide()
	{
		Hide();
	}
	
	public static void Hide()
	{
		Toggle(false);
		UIMenu.ShowMainMenu();
	}
	
	private void DisableDelay()
	{
		// Just disable
		gameObject.SetActive(false);
	}
	
	// Main function call to set up the medal list
	public static void Initialize()
	{
		if (instance.debugMode)
		{
			Debug.Log("UIMedal:Initialize()");
		}
		CleanUp();
		CreateRows();
		// Scrolls back to the top only when some medal has a reward waiting.
		if (MedalDatabase.hasReward)
		{
			GoToTop();
		}
		instance.isShown = true;
	}
	
	private static void CreateRows()
	{
		if (instance.debugMode)
		{
			Debug.Log("UIMedal:CreateRows()");
		}
		int i = 0;
		
		// Obtained medals
		GameObject go;
		UIMedalRow medalRow;
		MedalDatabase.SortMedalsObtained();
		foreach (Medal medal in MedalDatabase.medalsObtained)
		{
			go = NGUITools.AddChild(instance.uiGrid.gameObject, instance.medalRowPrefab);
			// A two-digit index prefix such as "00" or "01" keeps names in creation order when
			// sorted.
			go.name = string.Empty + i++.ToString("D2") + medal.name;
			medalRow = go.GetComponent<UIMedalRow>();
			medalRow.medal = medal;
			medalRow.UpdateRow();
		}
		MedalDatabase.SortMedalsDisplayed();
		foreach (Medal medal in MedalDatabase.medalsDisplayed)
		{
			if (medal.isObtained)
			{
				// Obtained medals were already added in the loop above.
				continue;
			}
			go = NGUITools.AddChild(instance.uiGrid.gameObject, instance.medalRowPrefab);
			go.name = string.Empty + i++.ToString("D2") + medal.name;
			medalRow = go.GetComponent<UIMedalRow>();
			medalRow.medal = medal;
			medalRow.UpdateRow();
		}
		
		// Each medal has three ranks, so 10 medals give a total of 30.
		instance.medalsCountLabel.text = MedalDatabase.medalsObtainedToal + " / " + MedalDatabase.medals.Count * 3;
		
		instance.uiGrid.Reposition();
	}
	
	private void UpdateCounter()
	{
		// Same text as set in CreateRows.
		medalsCountLabel.text = MedalDatabase.medalsObtainedToal + " / " + MedalDatabase.medals.Count * 3;
	}
	
	private static void GoToTop()
	{
		instance.uiGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}

	// Call this when there's clean up needed
	public static void CleanUp()
	{
		if (instance.debugMode)
		{
			Debug.Log("UIMedal:CleanUp()");
		}
		TransformHelper.DestroyChildren(instance.uiGrid.transform);
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Planet controller.
/// This script manage all planet visibility with this game
/// </summary>
public class PlanetController : MonoBehaviour
{
	#region start and awake

	// static members
	public static bool isInit = false;    // if this controller is initialized
	public static bool isEnabled = true; // disable for game mode without world map if needed
	public static UIPlanet currentPlanet; // the planet currently shown

	public bool debugMode = false;

	private static PlanetController _instance;
	
	public static PlanetController instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<PlanetController>();
						  
			return _instance;
		}
	}

	void OnEnable()
	{
		if (isInit)
		{
			// OnEnable can run before Awake on the first enable, so this guard keeps it from
			// touching currentPlanet before Init has set it.
			currentPlanet.ChangeToStageSky();
			UIWorldMap.HighlightQuestStageButton();
		}
	}

	void Awake()
	{
		Init();
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	void Init()
	{
		// isInit is static, so once one controller has initialised, later instances keep the
		// planet already shown until StaticReset clears the flag.
		if (isInit)	return;

		// by default we'll show the firt planet
		currentPlanet = unlockedPlanets[0];

		currentPlanet.ChangeToStageSky();
		UIWorldMap.HighlightQuestStageButton();

		isInit = true;
	}

	#endregion

	#region planet list

	/// <summary>
	/// All locked planets
	/// * Newly added planets should be clicked in editor mode once, so all transform info are saved.
	/// </summary>
	public List<UIPlanet> lockedPlanets = new List<UIPlanet>();
	
	/// <summary>
	/// All unlocked planets
	/// * Newly added planets should be clicked in editor mode once, so all transform info are saved.
	/// </summary>
	public List<UIPlanet> unlockedPlanets = new List<UIPlanet>();

	#endregion

	/// <summary>
	/// Get the stage server ID range of a planet.
	/// </summary>
	/// <returns>
	/// [0]: first Stage ServerID on this planet, [1]: last Stage ServerID on this planet. 
	/// If -1 means no stage exists on this planet. 
	/// </returns>
	public int[] GetStageRangeInUnlockedPlanet(int index)
	{
		// -1 in both slots is the result for an index past the end of the list; a negative index
		// is not checked and will throw.
		int[] stageRange = new int[] { -1, -1 };
		
		if (index < unlockedPlanets.Count)
		{
			stageRange[0] = unlockedPlanets[index].firstStageServerID;
			stageRange[1] = unlockedPlanets[index].lastStageServerID;
		}
	
		return stageRange;
	}


	#region Get Info By Planet

	/// <summary>
	/// Get the index of a unlocked planet in the list of unlocked planets
	/// </summary>
	public int GetPlanetIndexInUnlockedPlanetList(UIPlanet planet)
	{
		// The Contains check makes a second pass over the list; an index is returned only for a
		// planet that is in the unlocked list.
		if (unlockedPlanets.Contains(planet))
		{
			for (int i = 0; i < unlockedPlanets.Count; i++)
			{
				if (unlockedPlanets[i] == planet)
				{
					return i;
				}
			}
		}

		if (debugMode)
		{
			// A null planet reaches this line when debugMode is on, and planet.name then throws.
			Debug.Log("PlanetController::GetPlanetIndexInUnlockedPlanetList() >> Planet: " + planet.name + " is locked.");
		}
		return -1;
	}


	/// <summary>
	/// Get the transfrom of a stage button on a planet.
	/// </summary>
	public Transform GetStageButtonTransfromByStageIdOnPlanet(UIPlanet planet, Vector3 id)
	{
		if (planet == null) return null;

		return planet.myButtonHolder.GetStageButtonTransByStageID(id);
	}
	
	
	/// <summary>
	/// Get the UIStageButton component on a planet.
	/// </summary>
	public UIStageButton GetUIStageButtonByStageIdOnPlanet(UIPlanet planet, Vector3 id)
	{
		if (planet == null) return null;
		
		return planet.myButtonHolder.GetUIStageButtonByStageID(id);
	}
	
	#endregion

	#region Actions

	/// <summary>
	/// Center on new stage button on current planet, if current planet is active
	/// </summary>
	public static void CenterOnNewStageBtn()
	{
		if (currentPlanet != null)
			currentPlanet.CenterOnNewStage();
	}


	/// <summary>
	/// Centers the on new stage button with coroutine. Check StageManager.isReady before calling this method
	/// </summary>
	public IEnumerator CenterOnNewStageBtnCoroutine()
	{
		// This waits one frame at a time until stages are loaded and a planet is set, and never
		// times out.
		while (!StageManager.isReady || currentPlanet == null)
			yield return null;
		
		currentPlanet.CenterOnNewStage();
	}
	
	public IEnumerator CenterOnStageOne()
	{
		// This throws rather than waits if unlockedPlanets is empty.
		while (unlockedPlanets[0] == null)
			yield return null;
		
		unlockedPlanets[0].CenterOnStage(1);
	}

	/// <summary>
	/// active/deactivate the current planet
	/// </summary>
	public static void ToggleCurrentPlanet(bool isActivated)
	{
		// SetActive is called only when the state actually changes, so OnEnable runs only on a
		// real reactivation.
		if (currentPlanet != null && currentPlanet.gameObject.activeSelf != isActivated)
			currentPlanet.gameObject.SetActive(isActivated);
	}
	
	#endregion

	// used by GameManager.ResetStaticVariables()
	/// <summary>
	/// Statics the reset which is invoked in GameManager
	/// </summary>
	public static void StaticReset()
	{
		// Only the init flag is reset; currentPlanet keeps its old reference until the next Init
		// replaces it.
		isInit = false;
	}

	#region Debug Actions

	[ContextMenu("StageServerIDRangeInPlanetOne")]
	public void StageServerIDRangeInPlanetOne()
	{
		int[] stageIndex = GetStageRangeInUnlockedPlanet(0);
		Debug.Log("1st: " + stageIndex[0] + " last: " + stageIndex[1]);
	}
	#endregion
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerDataInitForNewWorldMap : MonoBehaviour 
{
	public const string KEY_INIT_DATA_FOR_NEW_WORLD_MAP = "KEY_INIT_DATA_FOR_NEW_WORLD_MAP";
	
	/// <summary>
	/// Clears the quest dates first, so the quest page picks new stages and hide timers.
	/// </summary>
	private void Start () 
	{
		QuestDatabase.instance.ResetStagesQuestDate(); // Reset date to get new one on QuestMission page.
		
		// Init star.
		StartCoroutine(InitStarsOnAllStages());
	}
	
	private IEnumerator InitStarsOnAllStages()
	{
		// With ||, the wait goes on until both are set, so latestUnlockedStage is not
		// null when the loop below reads it.
		while(!StageManager.isReady
			|| StageManager.latestUnlockedStage == null)
		{
			yield return null;
		}
		
		// Stage server ids are taken to run from 1 up to the latest unlocked one with no gaps.
		for(int i = 1; i <= StageManager.latestUnlockedStage.serverId; ++i)
		{
			StageDatabase.GetStage(i).InitStarsInNewVersion();
		}
		PlanetController.currentPlanet.myButtonHolder.UpdateAllButtons();
		// Removes only this component, so the setup runs once each time the object loads.
		Destroy(this);
	}
	
}

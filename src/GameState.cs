/*
 * Static game state machine with a history stack. Setting state ends the analytics page for the
 * old state, begins one for the new state, and derives isPause. SwitchState_Enter pushes a state
 * and runs its entry work; SwitchState_Backward pops back to the previous state. Entering MainMenu
 * resets the stack to MainMenu alone, and Backward does nothing while in MainMenu.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameState : MonoBehaviour
{
	public static GameState			instance;
	public static bool				isPause 		= false;

	/// <summary>
	/// Starts at LoadingGame, and StaticReset restores it.
	/// </summary>
	private static CurrentGameState _state 			= CurrentGameState.LoadingGame;
	
	public static CurrentGameState state
	{
		set 
		{
			// A None state has no open page, so PageEnd is skipped for it.
			if (_state != CurrentGameState.None)
			{
				GameAnalytics.PageEnd(_state);
			}

			_state = value;
			
			GameAnalytics.PageBegin(_state);

			// isPause is true only for GamePause.
			isPause = value == CurrentGameState.GamePause ? true : false;

		}
		get { return _state; }
	}
	
	private static CurrentGameState preGameState = CurrentGameState.None;
	private static Stack<CurrentGameState> stack = new Stack<CurrentGameState>();
	private static bool _preloaded = false;

	
	public static void SwitchState_Enter(CurrentGameState currState)
	{
		// Re-entering the state already on top is ignored, so there is no duplicate push and no
		// extra analytics pages.
		if(stack.Count > 0 && currState == stack.Peek())
		{
			return;
		}
		
		stack.Push(currState);
		state = currState;

		switch(currState)
		{
		case CurrentGameState.MainMenu:
			UIActiveManager.isAtGameStart = false;
			// When the flag is set, only the level-up stats are shown and the flag is cleared. The
			// rest of the menu setup, including the stack reset, is skipped on that entry.
			if(UIActiveManager.showStatsOnMainMenu)
			{
				UIFrontpage.ShowStatsLevelUp();
				UIActiveManager.showStatsOnMainMenu = false;
			}
			else
			{
				if(UIActiveManager.instance != null)
				{
					UIActiveManager.ToggleSelf(true);
				}
				
				// Pool preloading runs once, until StaticReset clears _preloaded.
				if(_preloaded == false)
				{
					ObjectsGenerator.StartPreloadPool ();
					_preloaded = true;
				}
				
				UIGamePlay.instance.ResetCameraDepth();


				
				TutorialManager.CheckShowTutorialOnMainMenu();
				bool updUI = (UIActiveManager.instance != null && UIActiveManager.instance.enabled == true);
				QuestDatabase.AssignClearedStagesOnStageQuest ();

				UIFrontpage.CheckNewMedal();

				// The stack is cut back to MainMenu alone. Setting state again runs the analytics
				// end and begin for MainMenu a second time.
				stack.Clear ();
				stack.Push(currState);
				state = CurrentGameState.MainMenu;
				
				UIFrontpage.ToggleAll(true);
				UIFrontpage.SetCharacterToFrontpage();
				UIStatusBar.Toggle (true);
				UIStatusBar.SwitchMode(false);

			}
			
			break;
		case CurrentGameState.Game:
			if(UIActiveManager.instance != null)
			{
				UIActiveManager.ToggleGamePlayUI(true);
				UIActiveManager.ToggleSelf(false);
			}
			break;
			
		case CurrentGameState.Ending:
			if(UIActiveManager.instance != null)
			{
				UIActiveManager.ToggleSelf(true);
			}
			
			MedalManager.CheckRank(MedalID.PlayQuantity, 1, save : true, rankUp : true);
			
			TutorialManager.CheckShowTutorialOnEndingPanel();
			break;
		}

		if(GameManager.instance.debugMode)PrintStack();
	}
	
	public static void SwitchState_Backward()
	{
		// Example: with the stack MainMenu, Game, GamePause (top last), a call pops GamePause and
		// sets state to Game. If only one entry remains, the pop empties the stack and state stays
		// unchanged.
		if (state == CurrentGameState.MainMenu)
			return;
		
		if(stack.Count > 0)
		{
			stack.Pop();
		}
		
		if (stack.Count > 0)
		{
			state = stack.Peek();
		}

		if (state == CurrentGameState.MainMenu)
		{
			TutorialManager.CheckShowTutorialOnMainMenu();
		}

		if(GameManager.instance.debugMode)PrintStack();
	}
	
	private static void PrintStack()
	{
		string stackString = string.Empty;
		foreach(CurrentGameState gs in stack)
		{
			stackString += gs.ToString() + "<-";
		}

		Debug.Log("GameState:PrintStack - "+stackString);
	}
	
	public static void StaticReset()
	{
		_state 				= CurrentGameState.LoadingGame;
		preGameState 		= CurrentGameState.None;
		stack.Clear();
		_preloaded = false;
	}

	public static void PrintGameStates()
	{
		// Needs a non-empty stack, because Peek throws on an empty one.
		Debug.Log("Prev Game State: " + stack.Peek());
		Debug.Log("curr Game State: " + state);
	}
	
	void Awake() 
	{ 
		instance = this;
	}
	
	
	
}

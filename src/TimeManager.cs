using UnityEngine;
using System.Collections;

/// <summary>
/// Owns Time.timeScale during a run: pause and resume of the game, and short slow motions that
/// go back to normal speed by themselves. A slow motion that ends while the game is paused does
/// not resume it; the resume then goes back to normal speed.
/// </summary>
public class TimeManager : MonoBehaviour
{
	public static TimeManager instance;

	static float timeScaleBeforePause = 1f;

	/// <summary>
	/// Counts the slow motions started, so an older one ending does not undo a newer one.
	/// </summary>
	int slowMotionToken = 0;

	void Awake()
	{
		instance = this;
		timeScaleBeforePause = 1f;
	}

	/// <summary>
	/// Pauses (timeScale 0, state GamePause) or resumes the game at the speed and state it had;
	/// a call that matches the state (GameState.isPause) does nothing.
	/// </summary>
	public static void GamePauseToggle(bool pause)
	{
		if (pause == GameState.isPause) return;
		if (pause)
		{
			timeScaleBeforePause = Time.timeScale;
			Time.timeScale = 0f;
			GameState.SwitchState_Enter(CurrentGameState.GamePause);
		}
		else
		{
			Time.timeScale = timeScaleBeforePause;
			GameState.SwitchState_Backward();
		}
	}

	/// <summary>
	/// Runs the game at timeScale for the given seconds of real time, then at normal speed again.
	/// </summary>
	public void SetTimeScale(float timeScale, float seconds)
	{
		slowMotionToken++;
		ApplyTimeScale(timeScale);
		StartCoroutine(ResetTimeScaleAfter(seconds, slowMotionToken));
	}

	/// <summary>
	/// Ends any slow motion at once.
	/// </summary>
	public void ResetTimeScale()
	{
		slowMotionToken++;
		ApplyTimeScale(1f);
	}

	IEnumerator ResetTimeScaleAfter(float seconds, int token)
	{
		float end = Time.unscaledTime + seconds;
		while (Time.unscaledTime < end)
		{
			yield return null;
		}
		if (token == slowMotionToken)
		{
			ApplyTimeScale(1f);
		}
	}

	static void ApplyTimeScale(float timeScale)
	{
		if (GameState.isPause) timeScaleBeforePause = timeScale;
		else Time.timeScale = timeScale;
	}
}

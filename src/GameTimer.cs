/*
 * Counts down from startTime using whole seconds of Time.time since startup. For example,
 * startTime 60 at Time.time 42.7 shows 18. Once the time passes zero, the label shows 0 and
 * ShowEnding is called on every fixed step while the timer runs.
 */
using UnityEngine;

public class GameTimer : MonoBehaviour 
{
	public UILabel timerLabel;
	public int startTime = 60;
	bool stopped;
	
	void Start () 
	{
		stopped = true;
	}
	
	void FixedUpdate () 
	{
		if( stopped == true )
			return;
		
		int time = startTime - (int)Time.time;
		if( time < 0 )
		{
			time = 0;
			MainCharacter.bc.ShowEnding();
		}
		if( timerLabel != null )
			timerLabel.text = time.ToString();
	}
	
	public void StopTimer()
	{
		stopped = true;
	}
	
	public void StartTimer()
	{
		stopped = false;
	}

	public int GetTimeRemain()
	{
		return startTime - (int)Time.time;
	}

}

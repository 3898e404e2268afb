/*
 * Advances a legacy animation state by real time only while Time.timeScale is 0. Otherwise it just
 * records the real time, so the first paused frame adds only the time since the last frame. For
 * example, a paused frame taking 0.016 real seconds moves the state forward 0.016.
 */
using UnityEngine;

public class PlayAnimationWithoutTimeScale : MonoBehaviour {

	public Animation 		targetAnimation;
	public string 			stateName;
	private AnimationState 	targetState;

	private float 			lastRealTime;

	void Start()
	{
		if (targetAnimation == null)
			targetAnimation = GetComponent<Animation>();
		
		if (targetAnimation != null)
			targetState = targetAnimation[stateName];
	}

	void OnEnable() { lastRealTime = Time.realtimeSinceStartup; }
	void Update()
	{
		if (targetState == null || Time.timeScale != 0f)
		{
			lastRealTime = Time.realtimeSinceStartup;
			return;
		}
		
		
		targetState.weight = 1f;
		targetState.enabled = true;
		targetState.time += Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
	}
}

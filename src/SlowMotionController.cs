/*
 * Methods meant to be called from animation events, plus coroutines that play an Animation clip
 * while game time is frozen. Frozen playback sets Time.timeScale to 0, blocks pausing and advances
 * the clip by hand from real time each frame. It then sets timeScale to 1 and allows pausing
 * again. The other helpers switch the camera target, jumping, character input, UI and the
 * all-skills mode.
 */
using UnityEngine;
using System.Collections;

public class SlowMotionController : MonoBehaviour
{
	public void SetSpeed(float speed)
	{
		Time.timeScale = speed;
	}
	public void SetSpeedStr(string str)
	{
		Debug.Log(TimeManager.instance);
		// Expects at least two comma-separated numbers with '.' decimals, such as "0.5,2". Empty
		// entries are dropped, so "0.5,,2" also works; fewer than two numbers throws.
		string[] data = str.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

		TimeManager.instance.SetTimeScale(float.Parse(data[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(data[1], System.Globalization.CultureInfo.InvariantCulture));
	}

    /// <summary>
    /// With useTimeScale false, the clip is driven by hand, because an Animation does not advance
    /// while timeScale is 0.
    /// </summary>
    public IEnumerator PlayThis(Animation animation, string clipName, bool useTimeScale) {
        if (!useTimeScale) {
			UIMissionController.allowPause = false;
            Time.timeScale = 0f;

            AnimationState _currState = animation[clipName];
            bool isPlaying = true;
            float _startTime = 0f;
            float _progressTime = 0f;
			float _timeAtLastFrame = 0f;
			float _timeAtCurrentFrame = 0f;
			float deltaTime = 0f;
            animation.Play(clipName);
            _timeAtLastFrame = Time.realtimeSinceStartup;
            while (isPlaying) {
                _timeAtCurrentFrame = Time.realtimeSinceStartup;
                deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
                _timeAtLastFrame = _timeAtCurrentFrame;

                _progressTime += deltaTime;
                // normalizedTime is progress divided by clip length, and Sample applies that pose
                // at once. A Loop clip restarts at 0 and never finishes, so time stays frozen
                // while it runs.
                _currState.normalizedTime = _progressTime / _currState.length;
                animation.Sample();
                if (_progressTime >= _currState.length) {
                    if (_currState.wrapMode != WrapMode.Loop) {
                        isPlaying = false;
                    } else {
                        _progressTime = 0.0f;
                    }
                }
				// WaitForEndOfFrame and null yields still resume while timeScale is 0, unlike
				// WaitForSeconds.
				yield return new WaitForEndOfFrame();
            }
			yield return null;
            // Time scale is set to 1, not back to whatever it was before.
            Time.timeScale = 1.0f;
			UIMissionController.allowPause = true;
        } else {
            animation.Play(clipName);
        }
    }
	public IEnumerator PlayThisWithEndEvent (Animation animation, string clipName, bool useTimeScale, EventDelegate endEvent) {
		if (!useTimeScale) {
			UIMissionController.allowPause = false;
			Time.timeScale = 0f;

			// The frozen branch plays the clip on this component's own Animation, not on the
			// animation argument, which only the useTimeScale branch uses. The end event runs only
			// on the frozen branch.
			yield return StartCoroutine(PlayAnimationByFrame(clipName));

			Time.timeScale = 1.0f;
			UIMissionController.allowPause = true;

			if (endEvent != null){
				endEvent.Execute();
			}
		} else {
			animation.Play(clipName);
		}
	}
	IEnumerator PlayAnimationByFrame(string clipName)
	{
		AnimationState _currState = animation[clipName];
		bool isPlaying = true;
		float _startTime = 0f;
		float _progressTime = 0f;
		float _timeAtLastFrame = 0f;
		float _timeAtCurrentFrame = 0f;
		float deltaTime = 0f;
		animation.Play(clipName);
		_timeAtLastFrame = Time.realtimeSinceStartup;
		while (isPlaying) {
			_timeAtCurrentFrame = Time.realtimeSinceStartup;
			deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
			_timeAtLastFrame = _timeAtCurrentFrame;
			
			_progressTime += deltaTime;
			_currState.normalizedTime = _progressTime / _currState.length;
			animation.Sample();
			if (_progressTime >= _currState.length) {
				if (_currState.wrapMode != WrapMode.Loop) {
					isPlaying = false;
				} else {
					_progressTime = 0.0f;
				}
			}
			yield return null;
		}
		
		yield return new WaitForEndOfFrame();
	}
	public void PlayThisNoTimeScale (string animName) {
		StartCoroutine(PlayThis(animation, animName, false));
	}
	public void PlayThisNoTimeScaleAndDisableObjectAtEnd (string animName) {
		StartCoroutine(PlayThisWithEndEvent(animation, animName, false, new EventDelegate(DisableObjectThisScriptAttachTo)));
	}
    /// <summary>
    /// Any value above zero makes the camera follow this transform; zero or less sends it back to
    /// the main character.
    /// </summary>
    public void SetCamera (int on) {
        if (on > 0) {
	        GameCamera.instance.SetTarget(transform, true);
		} else {
			GameCamera.instance.SetTarget(MainCharacter.tf, false);
		}
	}
	public void SetJump(int on)
	{
		MainCharacter.bc.canJump = on > 0;
	}
    public void EnalbleBridge() {
        LandsGenerator.instance.ToggleBridgeCoroutinTwo(5f);
    }
	/// <summary>
	/// Paired with FinishPauseBoy, which undoes both flags.
	/// </summary>
	public void PauseBoyOnplay()
	{
		MainCharacter.bc.debugDisable = true;
		GameCamera.instance.enabledDadPush = false;
	}
	public void StartThereIsNoSpoon()
	{
		// Starts a ten-second run of the mode unless the character is in a rainbow run.
		if (!MainCharacter.bc.isInRainbowRun) SkillManager.instance.ToggleThereIsNoSpoon(true, 10.0f);
	}
	public void FinishPauseBoy()
	{
		MainCharacter.bc.debugDisable = false;
		GameCamera.instance.enabledDadPush = true;
	}

	public void HideGamePlayUI()
	{
		UIGamePlay.ToggleUI(false, true);
	}

	public void ShowGamePlayUI()
	{
		UIGamePlay.ToggleUI(true, true);
	}

	public void DisablePause()
	{
		UIMissionController.allowPause = false;
	}

	public void EnablePause()
	{
		UIMissionController.allowPause = true;
	}
	
	/// <summary>
	/// End event for PlayThisNoTimeScaleAndDisableObjectAtEnd; it deactivates the object only if it
	/// is still active.
	/// </summary>
	void DisableObjectThisScriptAttachTo()
	{
		if(this.gameObject != null && 
		   this.gameObject.activeSelf) {
			this.gameObject.SetActive (false);
		}
	}
}

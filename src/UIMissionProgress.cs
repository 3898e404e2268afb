/*
 * Drives one HUD mission icon. Initialize sets the keyword, the sprite and a zero counter, and
 * UpdateMissionProgress changes the counter. ToggleMissionComplete plays the completion animation
 * and shows the check mark. Toggle hides or shows the parts, keeping the check mark only for
 * completed missions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMissionProgress : MonoBehaviour 
{
	public Animation myAnim;
	public UILabel progressLabel;
	public GameObject coinGO;

	public SpriteRenderer iconRenderer;
	public SpriteRenderer checkRenderer;

	public MissionExcuteKeyword missionKeyword;
	private bool _completed = false;
	private Vector3 _iconPos = Vector3.zero;
	private Vector3 _checkPos = Vector3.zero;

	public void OnIconClick()
	{
		if(MainCharacter.bc.isDying)
			return;
		
		UIMissionController.OnMissionIconClick();
	}
	
	public void Initialize( MissionExcuteKeyword keyword, Sprite iconSprite )
	{
		missionKeyword = keyword;
		iconRenderer.sprite = iconSprite;
		progressLabel.gameObject.SetActive(true);
		progressLabel.text = "0";
		checkRenderer.enabled = false;
		_completed = false;
		// These resting positions are restored after the completion animation.
		_iconPos = iconRenderer.transform.localPosition;
		_checkPos = checkRenderer.transform.localPosition;
	}

	public void ResetAnim()
	{
		coinGO.SetActive(false);
		iconRenderer.transform.localScale = Vector3.one;
		// Rewind and Sample apply the first animation frame, and Stop then halts playback.
		myAnim.Rewind();
		myAnim.Sample();
		myAnim.Stop();
	}

	public void Toggle( bool show = true )
	{
		iconRenderer.gameObject.SetActive(show);
		progressLabel.gameObject.SetActive(show);
		coinGO.SetActive(show);
		if(_completed && show)
		{
			checkRenderer.enabled = show;
		}
		else 
		{
			checkRenderer.enabled = false;
		}
	}

	public void UpdateMissionProgress( int progress )
	{
		progressLabel.text = progress.ToString();
	}
	
	public void ToggleMissionComplete( bool complete = true )
	{
		if(complete)
		{
			AnimationState anim = myAnim["MissionComplete"];		
			myAnim.Play();
			
			// Waits for the length of the MissionComplete clip, then the end of one more frame,
			// before restoring the positions.
			StartCoroutine(MissionCompleteAnimCoroutine( anim.length ));
			
			progressLabel.gameObject.SetActive(false);
		}
		
		// Passing false clears the flag and the check mark but leaves the counter label hidden.
		_completed = complete;
		checkRenderer.enabled = complete;
	}
	
	IEnumerator MissionCompleteAnimCoroutine( float delay )
	{
		yield return new WaitForSeconds(delay);
		yield return new WaitForEndOfFrame();
		
		iconRenderer.transform.localPosition = _iconPos;		// Fixed some image missing
		checkRenderer.transform.localPosition = _checkPos;		// Fixed some image missing
	}
}

/*
 * Shows fed text with its icon. Once showTime seconds pass after the last FeedText, each fixed
 * step clears the label, hides the icon and plays popout. Calling FeedText again restarts that
 * window.
 */
using UnityEngine;

public class Notice : MonoBehaviour 
{
	public UISprite icon;
	public UILabel label;
	public float showTime = 3.5f;
	float lastFeedTime;
	
	void FixedUpdate () 
	{


		if(Time.time > lastFeedTime + showTime)
		{
			label.text = string.Empty;
			icon.enabled = false;
			animation.Play("popout");
		}
	}
	
	public void FeedText(string text)
	{
		label.text = text;
		lastFeedTime = Time.time;
		
		icon.enabled = true;
	}
}

/*
 * Plays a fixed intro timeline on twelve panels using NGUI color tweens whose delays count from
 * Start, then loads the "game" scene after 33 seconds. Panels fade in or out at set times. Two
 * tweens chain follow-ups through finish callbacks: panel1 fades out after it has shown, and
 * panel4 flashes before it fades.
 */
using UnityEngine;
using System.Collections;

public class fadeOutAnimation : MonoBehaviour 
{
	public GameObject panel1;
	public GameObject panel2;
	public GameObject panel3;
	public GameObject panel4;
	public GameObject panel5;
	public GameObject panel6;
	public GameObject panel7;
	public GameObject panel8;
	public GameObject panel9;
	public GameObject panel10;
	public GameObject panel11;
	public GameObject panel12;
	
	// Use this for initialization
	void Start () 
	{
		// Panel1 fades in from 2 to 3.3 seconds; its finish callback schedules the fade-out.
		TweenColor btn = TweenColor.Begin (panel1, 1.3f, new Color (255, 255, 255, 1f));
		btn.delay = 2f;
		btn.AddOnFinished(TurnOffPanel1);
		
		btn = TweenColor.Begin(panel2, .3f, new Color (255,255,255,0f));
		btn.delay = 8.8f;
		btn = TweenColor.Begin(panel3, .3f, new Color (255,255,255,0f));
		btn.delay = 8.8f;
		
		btn = TweenColor.Begin(panel5, .3f, new Color (255,255,255,0f));
		btn.delay = 11.2f;
		btn = TweenColor.Begin(panel6, .3f, new Color (255,255,255,0f));
		btn.delay = 11.2f;
		btn = TweenColor.Begin(panel7, .3f, new Color (255,255,255,0f));
		btn.delay = 11.2f;
		btn = TweenColor.Begin(panel8, .3f, new Color (255,255,255,0f));
		btn.delay = 11.2f;
		
		// Panel4 fades in just after panels 5 to 8 fade out at 11.2 seconds, then flashes.
		btn = TweenColor.Begin (panel4, .3f, new Color (255, 255, 255, 1f));
		btn.delay = 11.4f;
		btn.AddOnFinished(FlashMonitor);
		
		btn = TweenColor.Begin (panel9, .2f, new Color (255, 255, 255, 0f));
		btn.delay = 16f;
		
		// Alpha is zeroed first so panel10 stays hidden until its fade-in at 27 seconds.
		panel10.GetComponent<UITexture>().alpha = 0f;
		btn = TweenColor.Begin (panel10, .2f, new Color (255, 255, 255, 1f));
		btn.delay = 27f;
		
		btn = TweenColor.Begin (panel11, .5f, new Color (255, 255, 255, 1f));
		btn.delay = 30;
		btn = TweenColor.Begin (panel12, .5f, new Color (255, 255, 255, 1f));
		btn.delay = 30f;
		
		StartCoroutine (ToMenu ());
	}
	
	void TurnOffPanel1()
	{
		TweenColor btn = TweenColor.Begin (panel1, 0.3f, new Color (255, 255, 255, 0f));
		// Begins 3.5 seconds after the fade-in ends, about 6.8 seconds into the intro.
		btn.delay = 3.5f;
	}
	
	void FlashMonitor()
	{
		TweenColor btn;
		btn = TweenColor.Begin (panel4, 0.3f, new Color (255, 255, 255,0f));
		// The curve rises to 0.2 halfway and falls back to 0, and PingPong repeats it, giving a
		// faint repeating flicker.
		btn.animationCurve = new AnimationCurve (new Keyframe (0f, 0f), new Keyframe (0.5f, 0.2f), new Keyframe (1f, 0f));
		btn.style = UITweener.Style.PingPong;
		btn.duration = 0.3f;
		btn.delay = 0f;
		btn.Play(true);
		StartCoroutine (Disappear1 ());
	}
	
	IEnumerator ToMenu ()
	{
		// 33 seconds lets the last tweens, which end at 30.5 seconds, finish before the scene
		// loads.
		yield return new WaitForSeconds(33f);
		AsyncOperation async = Application.LoadLevelAsync ("game");  
		yield return async;
	}
	
	IEnumerator Disappear1 ()
	{
		// Runs about 4 seconds after the flash starts and fades panel4 out with a new tween.
		yield return new WaitForSeconds(4f);
		TweenColor.Begin (panel4, 0.3f, new Color (255, 255, 255, 0f));
	}
	
}

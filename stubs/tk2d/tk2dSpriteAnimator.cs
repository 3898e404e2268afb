// Stands in for 2D Toolkit's tk2dSpriteAnimator: plays a clip over frames (on scaled time, in
// Update) and, when a clip played once ends, calls AnimationCompleted. Play() plays the default
// clip. A clip keeps playing through a disable and enable. With playAutomatically set (the
// default here: the game's effects rely on their clip starting by itself) the default clip plays
// when the object is enabled and no clip is playing. Which clips there are: see tk2dClipPlayback.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
	public int DefaultClipId;
	public bool playAutomatically = true;

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	readonly tk2dClipPlayback playback = new tk2dClipPlayback();

	void OnEnable()
	{
		if (playAutomatically && !playback.playing)
			Play();
	}

	public void Play()
	{
		playback.PlayDefault(clips, DefaultClipId);
	}

	public void Play(string name)
	{
		playback.Play(clips, name);
	}

	public bool IsPlaying(string name)
	{
		return playback.IsPlaying(name);
	}

	void Update()
	{
		if (playback.Advance(Time.deltaTime) && AnimationCompleted != null)
			AnimationCompleted(this, playback.clip);
	}
}

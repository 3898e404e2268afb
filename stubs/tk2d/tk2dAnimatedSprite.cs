// Stands in for 2D Toolkit's tk2dAnimatedSprite, the older sprite that animates itself: a
// tk2dSprite that plays a clip over frames (on scaled time, in Update) and, when a clip played once
// ends, calls animationCompleteDelegate with the clip's id. A clip keeps playing through a disable
// and enable. With playAutomatically set (the default here) the default clip plays when it is
// enabled and no clip is playing. Which clips there are: see tk2dClipPlayback.
using System.Collections.Generic;
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

	// The clip library the game hands the sprite. Its clips are scene data, which is not here: Play takes clips and placeholders.
	public tk2dSpriteAnimation anim;
	public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();
	public int DefaultClipId;
	public bool playAutomatically = true;

	public AnimationCompleteDelegate animationCompleteDelegate;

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

	void Update()
	{
		if (playback.Advance(Time.deltaTime) && animationCompleteDelegate != null)
			animationCompleteDelegate(this, playback.clipId);
	}
}

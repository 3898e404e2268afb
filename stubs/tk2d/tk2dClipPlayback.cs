// Part of the 2D Toolkit stand-in: the playing shared by tk2dSpriteAnimator and
// tk2dAnimatedSprite. Clips are scene data, which is not here: a scene builder may list them on the
// component (clips, to give a clip its frames, speed or looping); a clip asked for by a name that is
// not listed is made as a placeholder clip (8 frames at 16 fps, played once). The clip id is the
// index in the listed clips, then among the placeholders.
using System.Collections.Generic;

public class tk2dClipPlayback
{
	readonly List<tk2dSpriteAnimationClip> placeholders = new List<tk2dSpriteAnimationClip>();

	public tk2dSpriteAnimationClip clip;
	public int clipId = -1;
	public bool playing;
	public float time;

	public void Play(List<tk2dSpriteAnimationClip> listed, string name)
	{
		int id = listed == null ? -1 : listed.FindIndex(c => c != null && c.name == name);
		if (id >= 0)
		{
			Start(listed[id], id);
			return;
		}
		int p = placeholders.FindIndex(c => c.name == name);
		if (p < 0)
		{
			placeholders.Add(new tk2dSpriteAnimationClip(name));
			p = placeholders.Count - 1;
		}
		Start(placeholders[p], (listed == null ? 0 : listed.Count) + p);
	}

	/// <summary>The default clip: the listed clip at defaultClipId, else a placeholder named "default".</summary>
	public void PlayDefault(List<tk2dSpriteAnimationClip> listed, int defaultClipId)
	{
		if (listed != null && defaultClipId >= 0 && defaultClipId < listed.Count && listed[defaultClipId] != null)
			Start(listed[defaultClipId], defaultClipId);
		else
			Play(null, "default");
	}

	void Start(tk2dSpriteAnimationClip c, int id)
	{
		clip = c;
		clipId = id;
		time = 0f;
		playing = true;
	}

	public bool IsPlaying(string name)
	{
		return playing && clip != null && clip.name == name;
	}

	/// <summary>Moves the clip on by dt seconds; true when a clip played once has just ended.</summary>
	public bool Advance(float dt)
	{
		if (!playing)
			return false;
		time += dt;
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && time >= clip.Duration)
		{
			playing = false;
			return true;
		}
		return false;
	}
}

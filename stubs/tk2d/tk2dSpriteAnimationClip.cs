// Stands in for 2D Toolkit's tk2dSpriteAnimationClip: a named clip of frameCount frames played at
// fps, either once (then the player's completion delegate is called) or looping (never completes).
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Once, Loop }

	public string name;
	public int frameCount = 8;
	public float fps = 16f;
	public WrapMode wrapMode = WrapMode.Once;

	public tk2dSpriteAnimationClip(string name)
	{
		this.name = name;
	}

	/// <summary>Length in seconds.</summary>
	public float Duration
	{
		get { return fps > 0f ? frameCount / fps : 0f; }
	}
}

/*
 * Play directions: Reverse is -1, Toggle is 0 and the default, and Forward is 1.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle,
		Forward,
	}
}

// Stands in for 2D Toolkit's tk2dSlicedSprite, a nine-sliced sprite whose size (dimensions, in
// pixels) is set and kept.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
}

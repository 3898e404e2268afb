// Stands in for 2D Toolkit's tk2dTiledSprite, a sprite tiled over an area whose size (dimensions,
// in pixels) is set and kept.
using UnityEngine;

public class tk2dTiledSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
}

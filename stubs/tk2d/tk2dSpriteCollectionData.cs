// Stands in for 2D Toolkit's tk2dSpriteCollectionData, a sprite atlas: here just the list of its
// sprite names, where a sprite's id is its index. A name asked for that is not listed yet is added
// (the atlas itself is scene data that is not here).
using System;
using System.Collections.Generic;

[Serializable]
public class tk2dSpriteCollectionData
{
	public List<string> spriteNames = new List<string>();

	public int GetSpriteIdByName(string name)
	{
		int id = spriteNames.IndexOf(name);
		if (id < 0)
		{
			spriteNames.Add(name);
			id = spriteNames.Count - 1;
		}
		return id;
	}
}

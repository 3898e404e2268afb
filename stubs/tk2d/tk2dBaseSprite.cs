// Stands in for 2D Toolkit's tk2dBaseSprite, the base of its sprites: it keeps what is set on it
// (collection, sprite id, colour, scale, sorting order). Nothing is drawn. A sprite set by name
// without a collection takes its id from one list shared by all such sprites.
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	static readonly List<string> namesWithoutCollection = new List<string>();

	public tk2dSpriteCollectionData Collection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int SortingOrder;

	public void SetSprite(string spriteName)
	{
		if (Collection != null)
		{
			spriteId = Collection.GetSpriteIdByName(spriteName);
			return;
		}
		spriteId = namesWithoutCollection.IndexOf(spriteName);
		if (spriteId < 0)
		{
			namesWithoutCollection.Add(spriteName);
			spriteId = namesWithoutCollection.Count - 1;
		}
	}

	public void SetSprite(tk2dSpriteCollectionData collection, string spriteName)
	{
		if (collection != null)
			Collection = collection;
		SetSprite(spriteName);
	}
}

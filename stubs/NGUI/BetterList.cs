// Stands in for NGUI's BetterList<T>: a growable list (the game only adds to it).
using System.Collections.Generic;

public class BetterList<T>
{
	readonly List<T> items = new List<T>();

	public void Add(T item) { items.Add(item); }
}

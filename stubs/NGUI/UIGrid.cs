// Stands in for NGUI's UIGrid and UITable: Reposition lays the active children out, the grid in
// name order in cells of cellWidth by cellHeight (maxPerLine to a row, 0 for one row), the table
// one under another by the size of their widgets. Both do it at Start and when repositionNow is set.
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 0;
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update() { if (repositionNow) Reposition(); }

	// Children in name order (the game prefixes names with the index, e.g. "03", to order them).
	public void Reposition()
	{
		repositionNow = false;
		int i = 0;
		foreach (Transform t in NGUIInternal.Active(transform).OrderBy(c => c.name, System.StringComparer.Ordinal))
		{
			int col = maxPerLine > 0 ? i % maxPerLine : i;
			int row = maxPerLine > 0 ? i / maxPerLine : 0;
			t.localPosition = new Vector3(col * cellWidth, -row * cellHeight, t.localPosition.z);
			i++;
		}
	}
}

public class UITable : MonoBehaviour
{
	public bool repositionNow = false;

	void Start() { Reposition(); }

	void Update() { if (repositionNow) Reposition(); }

	// Each child's top goes at the bottom of the one before; its left edge at x = 0.
	public void Reposition()
	{
		repositionNow = false;
		float y = 0f;
		foreach (Transform t in NGUIInternal.Active(transform))
		{
			Vector3 min, max;
			if (!NGUIInternal.Bounds(t, t, out min, out max)) { min = max = Vector3.zero; }
			t.localPosition = new Vector3(-min.x, y - max.y, t.localPosition.z);
			y -= max.y - min.y;
		}
	}
}

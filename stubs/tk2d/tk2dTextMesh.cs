// Stands in for 2D Toolkit's tk2dTextMesh, a text label: it keeps its text and its two gradient
// colours. Nothing is drawn; Commit (build the mesh now) has nothing to build.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
	public Color color2 = Color.white;

	public void Commit()
	{
	}
}

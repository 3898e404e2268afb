/*
 * Copies color onto the widget every frame, so whatever sets color also sets the widget's color.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class UIColorWrapper : MonoBehaviour
{
	public Color color = Color.white;
	
	private UIWidget mWidget;
	
	void Awake()
	{
		mWidget = GetComponent<UIWidget>();
	}
	
	
	void Update()
	{
		mWidget.color = color;
	}
}

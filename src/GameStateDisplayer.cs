using UnityEngine;

public class GameStateDisplayer : MonoBehaviour
{
	GUIStyle _style;
#if !TEST
	void Awake()
	{
		_style = new GUIStyle();
		_style.normal.textColor = Color.black;
	}
#endif
}

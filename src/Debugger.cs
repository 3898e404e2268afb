/*
 * Awake registers the attached UILabel statically so Log can replace its whole text from any code.
 */
using UnityEngine;

public class Debugger : MonoBehaviour
{
	public static Debugger instance;
	static UILabel displayText;

	void Awake()
	{
		instance = this;
		displayText = GetComponent<UILabel>();

		if (instance == null || displayText == null)
			Debug.LogError("The Debugger is not initialized properly");
	}

	public static void Log(string txt)
	{
		displayText.text = txt;
	}
}

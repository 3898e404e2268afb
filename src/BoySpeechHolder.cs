/*
 * Awake publishes this component, its GameObject and the child "Text" mesh through static fields;
 * HideText deactivates every direct child.
 */
using UnityEngine;

public class BoySpeechHolder : MonoBehaviour 
{
	public static BoySpeechHolder instance;
	public static GameObject boySpeechGO;
	public static tk2dTextMesh textMesh;

	void Awake () 
	{
		instance = this;
		boySpeechGO = gameObject;
		textMesh = transform.Find("Text").GetComponent<tk2dTextMesh>();
	}

	public void HideText()
	{
		foreach(Transform child in transform)
			child.gameObject.SetActive(false);
	}
}

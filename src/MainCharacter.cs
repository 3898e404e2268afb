/*
 * Publishes the gameplay root and the player's object, transform, BoyController and ScoreSystem as
 * statics. These stay null until this Awake runs.
 */
using UnityEngine;

public class MainCharacter : MonoBehaviour
{	
	public GameObject schoolBoyGO;
	public static GameObject gamePlayGO;

	public static GameObject go;
	public static Transform tf;
	public static BoyController bc;
	public static ScoreSystem ss;
	

	public void Awake ()
	{
		gamePlayGO = this.gameObject;

		go = schoolBoyGO;
		tf = schoolBoyGO.transform;
		bc = schoolBoyGO.GetComponent<BoyController>();
		ss = schoolBoyGO.GetComponent<ScoreSystem>();
	}
}

/*
 * Start stores the Animator statically so LevelComplete can play its clip from any code.
 */
using UnityEngine;

public class MissionCompleteAnim : MonoBehaviour
{
	public static Animator anim;

	void Start()
	{
		anim = GetComponent<Animator>();
	}

	public static void LevelComplete()
	{
		anim.Play("LevelCompleteAnim");
	}
}

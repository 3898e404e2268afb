/*
 * Runs the opening tutorial stretch and switches to the tutorial room once it ends. The stretch
 * ends after seven seconds or when the character's HP is exactly 1. Two seconds later it changes
 * the world, stops object generation, spawns the TutorialEnded trigger ahead of the character, and
 * removes itself.
 */
using UnityEngine;
using System.Collections;


public class TutorialPlay : MonoBehaviour
{
	private BoyController bc;
	private float time_played;
	private float starting_time;
	private bool isEnding;
	
	void Start()
	{
		bc = MainCharacter.bc;
		starting_time = Time.time;
	}
	
	void FixedUpdate()
	{
		time_played = Time.time;
		// isEnding makes the coroutine start only once, even though FixedUpdate keeps running
		// during its two-second wait.
		if (!isEnding && (time_played - starting_time > 7 || bc.hp == 1))
		{
			isEnding = true;
			StartCoroutine(EndTutorialWorld());
		}
	}
	
	IEnumerator EndTutorialWorld()
	{
		yield return new WaitForSeconds(2f);
		// Tutorial End
		LandsGenerator.instance.ChangeWorld("tutorialroom", true);
		ObjectsGenerator.instance.enabled = false;
		
		// Placed 250 units right of the character on the x axis, with y and z at zero.
		Instantiate(
			AssetBundleManager.LoadPrefab("TutorialEnded", true),
			Vector3.right * (MainCharacter.tf.position.x + 250),
			Quaternion.Euler(0f, 0f, 0f) );
		
		Destroy(this);
	}
}

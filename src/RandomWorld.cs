/*
 * A Player-layer collider entering this trigger enables and initializes land and object generation
 * in insane mode. It then moves to the tutorial room without gaps and attaches TutorialPlay to the
 * character.
 */
using UnityEngine;

public class RandomWorld : MonoBehaviour {

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
		{
			LandsGenerator.instance.enabled = true;
			LandsGenerator.instance.Initialize();
			ObjectsGenerator.instance.enabled = true;
			ObjectsGenerator.instance.noUpdate = false;
			ObjectsGenerator.insaneMode = true;
			LandsGenerator.instance.ChangeWorld("tutorialroom", true);
			LandsGenerator.hasGap = false;
			MainCharacter.go.AddComponent<TutorialPlay>();
		}
	}
}

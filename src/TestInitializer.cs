/*
 * Puts the character straight into running gameplay for a test scene and turns off land and object
 * generation.
 */
using UnityEngine;

public class TestInitializer : MonoBehaviour {

	// Use this for initialization
	void Start () {
		ClothingChanger.instance.ParentToGamePlay();
		ClothingChanger.instance.myAnimation.Play("Running");
		MainCharacter.bc.Rebounce(2, true);
		LandsGenerator.instance.enabled = false;
		ObjectsGenerator.instance.enabled = false;
	}
}

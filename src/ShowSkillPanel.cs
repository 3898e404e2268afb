/*
 * Calls SkillManager.ShowAllButtons when a collider on the player layer enters this trigger.
 */
using UnityEngine;

public class ShowSkillPanel : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer == LayerCacher.playerLayer)
		{
			SkillManager.ShowAllButtons();
		}
	}

}

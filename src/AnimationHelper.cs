/*
 * Forwards animation events to the linked monster's dying and hit-from-top handlers.
 */
using UnityEngine;

public class AnimationHelper : MonoBehaviour
{
	public MonsterLiteAI monster;

	public void DoDying()
	{
		monster.DestroySelf();
	}
	
	public void EndOfHitFromTop()
	{
		monster.EndOfHitFromTopAnim();
	}
}

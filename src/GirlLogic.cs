/*
 * When the main character touches this character while holding a love letter, one letter is spent,
 * the happy animation plays, following starts, score is added and a mission event fires. OnDisable
 * stops following and clears the delivered flag, so a re-enabled object can take another delivery.
 */
using UnityEngine;

public class GirlLogic : MonoBehaviour
{
	bool delivered;

	Transform _tf;
	FollowerAI followerAI;


	void OnEnable()
	{
		GetComponent<Animator>().Play("Normal");
		followerAI = transform.GetComponent<FollowerAI>();
		_tf = transform;
	}

	void Start()
	{
		SkillDamage damageHandler = GetComponent<SkillDamage>();
		if (damageHandler != null)
			damageHandler.dmg = 1000;
	}

	void OnTriggerEnter(Collider hit)
	{
		if (hit.gameObject == MainCharacter.go)
		{
			if (!delivered && MainCharacter.ss.loveLetter > 0)
			{
				MainCharacter.ss.loveLetter--;

				GetComponent<Animator>().Play("Happy");
				followerAI.SetFollow(true);
				delivered = true;

				// Add Score
				int addScore = MainCharacter.ss.AddScore(2000);

				MissionManager.DoMission(MissionExcuteKeyword.GameEvent, "LoveLetter-Send");
				// Shows the score that AddScore actually granted, not the requested 2000.
				FxAnimation.PutText(_tf.position + Vector3.one * 20, "+" + addScore, 1, Vector3.one * 15);
			}
		}
	}

	void ResetFollowerAI()
	{
		followerAI.SetFollow(false);
	}

	void OnDisable()
	{
		ResetFollowerAI();
		delivered = false;
	}
}

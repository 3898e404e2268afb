using UnityEngine;

/// <summary>
/// A friend's marker in the run (collide type Friend): the first time the character reaches it,
/// the player is told the friend is passed and gets passScore.
/// </summary>
public class FriendAI : CollidableObjects
{
	public int passScore = 1000;

	private bool _passed;

	private void Awake()
	{
		collideType = CollideType.Friend;
	}

	private void OnEnable()
	{
		_passed = false;
	}

	public void DoAction()
	{
		if (_passed)
		{
			return;
		}
		_passed = true;
		int scoreAdded = MainCharacter.ss.AddScore(passScore);
		MainCharacter.bc.DoText(StringHelper.Localize("Friend passed!"));
		FxAnimation.PutText(transform.position + Vector3.up * 20f, "+" + scoreAdded, 1, Vector3.one * 15f);
	}
}

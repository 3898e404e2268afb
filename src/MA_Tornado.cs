/*
 * Runs a frontal boss that shakes the camera once the player is in sight. On contact it pushes
 * itself back, hurts the player and takes 50 damage; after dying it waits 4 s and then despawns.
 * SetAsEvent pauses score progress and records the player's x. Despawning in event mode then ends
 * the flat land and resumes the score with the distance run since. OnDisable stops the shake and
 * clears event mode for the next spawn.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(FrontFollowerAI))]
public class MA_Tornado : MA_Frontal
{
	private const float	BOUNCE_BACK_FORCE	= 50f;	
		
	private float _xStartOfBattle;
	
	private bool _asEvent;

	public float endlessBattleDistance
	{
		get
		{
			// Player x now minus player x at event start. For example, a start of 1000 and a
			// current 1600 give 600.
			return MainCharacter.tf.position.x - this._xStartOfBattle;
		}
	}

	public void SetAsEvent()
	{
		this._asEvent = true;
		this._xStartOfBattle = MainCharacter.tf.position.x;
		MainCharacter.ss.StopScoreProgress();
	}

	public override void PlayerOnSight()
	{
		GameCamera.instance.SetCameraShake(true);
		FxAnimation.CreateAttackThisArrow(this.myTransform, new Vector3(-30f, 40f, -30f));
	}

	public override bool DoEncounter()
	{
		if (this.isDead)
		{
			return true;
		}
		if (this._myAI != null)
		{
			this._myAI.BounceBack(MA_Tornado.BOUNCE_BACK_FORCE);
		}
		// Hits the player with a push of 5 and the negated collision damage.
		MainCharacter.bc.DoHit(5f, -this.stats.collisionDamage, true, false);
		this.DealtDamage(50, CardBaseItem.CardColor.NONE, 0f);
		this._myAI.BounceBack(100f);
		return true;
	}

	protected override void DoDying()
	{
		this._myAI.BounceBack(150f);
		base.StartCoroutine(DoDyingCoroutine());
	}

	protected IEnumerator DoDyingCoroutine()
	{
		yield return new WaitForSeconds(4f);
		DestroySelf();
	}

	public override void DestroySelf()
	{
		// Moves the tornado out of view before it goes back to the "Monsters" pool.
		this.myTransform.localPosition = Vector3.left * 100f;
		if (_asEvent)
		{
			LandsGenerator.instance.FlatEnd();
			MainCharacter.ss.ContinueScoreProgress(this.endlessBattleDistance);
		}
		ObjectsGenerator.Despawn(this.myTransform, "Monsters", false);
	}

	private void OnDisable()
	{
		GameCamera.instance.SetCameraShake(false);
		this._asEvent = false;
	}
}

/*
 * Runs a floating treasure that flies in ahead of the player, bobs up and down, and grows with
 * every hit. Hits raise counter from 5; going past 15 destroys it. On contact it plays Hit and
 * flies away, and the end of the tween calls DestroySelf. DestroySelf drops a random reward whose
 * amount depends on counter, then resets counter and isDead for reuse.
 */
using UnityEngine;

public class MA_Treasure : MA_BigEnemy
{
	private bool isDead;
	
	private int counter = 5;

	public MA_Treasure()
	{
	}

	private void OnEnable()
	{
		this.counter = 5;
		// The target x is the player's x plus its walk speed plus 100, at a fixed height of 15.
		Vector3 target = MainCharacter.tf.localPosition + new Vector3(MainCharacter.bc.walkSpeed + 100f, 0f, 0f);
		target.y = 15f;
		FxAnimation.AnimateTo(base.gameObject, target, 1f, iTween.EaseType.easeOutBack, 0f, null, string.Empty);
		this.myTransform.localScale = Vector3.one * 2f;
	}

	public override bool DoEncounter()
	{
		if (!this.isDead)
		{
			this.isDead = true;
			base.animation.Play("Hit");
			// The tween calls DestroySelf on this object when it ends. Meanwhile isDead blocks
			// further contact and damage.
			FxAnimation.AnimateTo(base.gameObject, this.myTransform.localPosition + new Vector3(150f, 50f, 0f), 0.5f, iTween.EaseType.linear, 0f, base.gameObject, "DestroySelf");
		}
		return true;
	}

	public override void DestroySelf()
	{
		base.animation.Stop();
		// Rewinds Hit to its first frame so the next spawn starts in its rest pose.
		base.animation["Hit"].normalizedTime = 0f;
		base.animation.Sample();
		// The roll picks one reward. Below 0.1 (10%) gives Higgs. Below 0.35 (25%) gives counter/2
		// milk bottles. Below 0.65 (30%) gives counter/2 candies. Otherwise (35%) it gives counter
		// loots of lootType. With no hits counter is 5, so counter/2 is 2.
		float roll = UnityEngine.Random.value;
		if (roll < 0.1f)
		{
			ObjectsGenerator.GenerateHiggs(this.myTransform.localPosition);
		}
		else if (roll < 0.35f)
		{
			for (int i = 0; i < this.counter / 2; i++)
			{
				ObjectsGenerator.GenerateMilkBottle(this.myTransform.localPosition);
			}
		}
		else if (roll < 0.65f)
		{
			for (int j = 0; j < this.counter / 2; j++)
			{
				ObjectsGenerator.GenerateLoot(this.myTransform.localPosition + Vector3.up * 15f, null, LootGenerator.LootType.Candy, true, true);
			}
		}
		else
		{
			for (int k = 0; k < this.counter; k++)
			{
				ObjectsGenerator.GenerateLoot(this.myTransform.localPosition + Vector3.up * 15f, null, this.lootType, true, true);
			}
		}
		FxAnimation.PutDust(this.myTransform.localPosition + Vector3.up * 30f, "PuffFXAnim", Vector3.one * 15f);
		this.counter = 5;
		base.DestroySelf();
		this.isDead = false;
	}

	public override void DealtDamage(int dmg, Element attackAttri, float pushBack)
	{
		if (!this.isDead)
		{
			base.DealtDamage(dmg, attackAttri, pushBack);
			base.animation.Play("Hit");
			// Scale uses counter before the increment. The first hit gives 1+5×0.2 = 2, then 2.2,
			// 2.4 and so on. The eleventh hit sets scale 4 and raises counter to 16, which
			// destroys it.
			this.myTransform.localScale = Vector3.one * (1f + this.counter * 0.2f);
			this.counter++;
			if (this.counter > 15)
			{
				this.DestroySelf();
			}
		}
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		// The treasure is destroyed once distance rises above -30.
		if (this.distance > -30f)
		{
			this.DestroySelf();
		}
		float bobHeight = 15f;
		float bobFrequency = 0.75f;
		// Adds the change in 15·sin(2π·0.75·t) since the last frame. Height therefore follows a
		// sine of amplitude 15 at 0.75 Hz along transform.up without drifting.
		base.transform.position += bobHeight * (Mathf.Sin(6.28318548f * bobFrequency * Time.time) - Mathf.Sin(6.28318548f * bobFrequency * (Time.time - Time.deltaTime))) * base.transform.up;
		// Moves right 40 units per second slower than the player's walk speed.
		base.transform.position += Vector3.right * (MainCharacter.bc.walkSpeed - 40f) * Time.deltaTime;
	}
}

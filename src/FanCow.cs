using UnityEngine;

/// <summary>
/// A cow with a fan that blows against the player. fanPowers are bands in front of the cow, widest
/// first; inside a band the player's forward speed is cut by its slowAmount (BoyController's left
/// wind force, a share of the speed). Leaving every band, the cow's death or its removal gives the
/// speed back.
/// </summary>
public class FanCow : MonsterAI
{
	public FanPower[] fanPowers = new FanPower[]
	{
		new FanPower { range = 200f, slowAmount = 0.3f },
		new FanPower { range = 100f, slowAmount = 0.5f },
	};

	protected bool disableFan;
	protected bool applyingSlow;
	protected int powerIndex = -1;

	private void Start()
	{
		if (!MonsterLiteAI.fancows.Contains(this))
		{
			MonsterLiteAI.fancows.Add(this);
		}
	}

	protected override void DoPhysics()
	{
		if (disableFan)
		{
			return;
		}
		// The narrowest band the player stands in wins.
		float ahead = -this.distance;
		int index = -1;
		for (int i = 0; i < fanPowers.Length; i++)
		{
			if (ahead >= 0f && ahead <= fanPowers[i].range)
			{
				index = i;
			}
		}
		if (index >= 0)
		{
			if (index != powerIndex)
			{
				ApplyFanForce(fanPowers[index].slowAmount, index);
			}
		}
		else if (applyingSlow)
		{
			ReleaseFan();
		}
	}

	protected virtual void ApplyFanForce(float fPwr, int index)
	{
		MainCharacter.bc.ApplyLeftWindForce(fPwr, true);
		applyingSlow = true;
		powerIndex = index;
	}

	protected void ReleaseFan()
	{
		MainCharacter.bc.ApplyLeftWindForce(0f, true);
		applyingSlow = false;
		powerIndex = -1;
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if (applyingSlow && (this.hp <= 0 || this.isDead || this.stats == null))
		{
			ReleaseFan();
		}
	}

	private void OnDisable()
	{
		if (applyingSlow)
		{
			ReleaseFan();
		}
		disableFan = false;
	}
}

using UnityEngine;

/// <summary>
/// Book of blaze.
/// </summary>
public class BookofBlaze : Fireball
{
	int counter;

	protected override void DoPassiveSkill()
	{
		// Number of fireballs. The first fires after one castingDuration and the rest follow one
		// castingDuration apart.
		counter = (int)effectValue;

		InvokeRepeating("ExcuteBaseDoSkill", castingDuration, castingDuration);
	}

	void ExcuteBaseDoSkill()
	{
		if(counter > 0)
		{
			base.DoSkill();
			counter--;
		}
		else
		{
			// The repeating call runs one extra time after the last fireball and stops itself
			// here.
			CancelInvoke("ExcuteBaseDoSkill");
		}
	}

	protected override float GetEffectValue()
	{
		// Example: level 3 with a multiplier of 0.5 gives floor(1.5)+1 = 2.
		return Mathf.FloorToInt(item.level * item.baseItem.upgradeEffectMultiplier) + 1;
	}

	public override string GetBonusValueString()
	{
		return GetEffectValue().ToString();
	}
}

/// <summary>
/// Book of fire.
/// </summary>
public class BookofFire : Book
{
	// Nothing needed
}

/// <summary>
/// Book of forest.
/// </summary>
public class BookofForest : Book 
{
	// Nothing needed
}

/// <summary>
/// Book of frozen.
/// </summary>
public class BookofFrozen : Book
{
	void Awake()
	{
		// Switches to longer durations instead of fewer particles. Both flags are set because the
		// particle branch is checked first.
		isBook_ExtendDuration = true;
		isBook_ShrinkParticleNeeded = false;
	}
}

/// <summary>
/// Book of pyromancer.
/// </summary>
public class BookofPyromancer : Fireball
{
	protected override void DoPassiveSkill()
	{
		base.DoSkill();
	}
}

/// <summary>
/// Book of science.
/// </summary>
public class BookofScience : Book
{
	// Nothing needed
}

/// <summary>
/// Book of shadow.
/// </summary>
public class BookofShadow : Book
{
	// Nothing needed
}

/// <summary>
/// Book of water.
/// </summary>
public class BookofWater : Book
{
	// Nothing needed
}

/*
 * A skill with no cast behaviour; it only runs the base reset.
 */
using UnityEngine;

public class Empty : Skill
{
	void Awake ()
	{
	}

	protected override void DoSkill ()
	{
	}

	protected override void Reset()
	{
		base.Reset();
	}
}

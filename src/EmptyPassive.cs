/*
 * A passive skill whose start and end do nothing; it only runs the base reset.
 */
using UnityEngine;

public class EmptyPassive : Skill 
{
	void Awake ()
	{
	}
	protected override void DoPassiveSkill ()
	{
	}

	protected override void EndPassiveSkill()
	{
	}

	protected override void Reset()
	{
		base.Reset();
	}
}

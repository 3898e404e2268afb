/*
 * When enabled, sets the inherited follow target to the spell caster's transform, if one exists.
 */
using UnityEngine;

public class PlayerFollow : SimpleFollow {
	private void OnEnable()
	{
		if(SpellCaster.instance != null)
		{
			target = SpellCaster.instance.myTransform;
		}
	}
}

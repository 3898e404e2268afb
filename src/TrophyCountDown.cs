/*
 * When disabled, scatters ten loots and a milk bottle at its local position with y set to 50.
 */
using UnityEngine;

public class TrophyCountDown : CountDownSelfDestruct
{
	protected override void OnDisable()
	{
		var pos = transform.localPosition;
		pos.y = 50;
		
		FxAnimation.DoLoots(10, pos);
			
		ObjectsGenerator.GenerateMilkBottle(pos);
	}
}

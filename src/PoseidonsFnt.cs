/*
 * Geyser that fires once on cast, then again every 0.25 seconds, twice per card level, so level 3
 * adds 6 bursts. The follow-up loop stops once the game is neither running nor paused.
 */
using UnityEngine;
using System.Collections;

public class PoseidonsFnt : Geyser {
	const float FIRE_INTERVAL = 0.25f;

	protected void Awake() 
	{
		base.Awake();

		allowSameSkill = false;
	}

	protected override void DoSkill() {
		base.DoSkill();
		StartCoroutine(DoPoseidonsFountain());
	}

	IEnumerator DoPoseidonsFountain() {
		for (int i = 0; i < cardLevel * 2; i++) {
			if (GameState.state != CurrentGameState.Game && GameState.state != CurrentGameState.GamePause) {
				break;
			}
			yield return new WaitForSeconds(FIRE_INTERVAL);
			base.DoSkill();
		}
	}
}

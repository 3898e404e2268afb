/*
 * Chooses an HP or MP handler by item type in Init, and on each use passes item.effect to it. HP
 * restores the character through DrinkMilk_ConsumableItem, while MP adds to the collected
 * particles and refreshes their display. For other types the delegate stays null, so a use only
 * spends the item.
 */
using UnityEngine;

public class ConsumableUse_Recovery : ConsumableUse {
	delegate void Recovery(int num);
	Recovery recovery;

	protected override void Init() {
		base.Init();
		switch (item.type)
		{
			case ConsumableItem.Type.HP:
			recovery 							+= RecoveryHP;
			break;
			case ConsumableItem.Type.MP:
			recovery 							+= RecoveryMP;
			break;
		}
	}
	
	protected override void DoUse() {
		base.DoUse();
		if(recovery != null) { 
			recovery(item.effect);
		}
	}
	
	void RecoveryHP(int num) {
		MainCharacter.bc.DrinkMilk_ConsumableItem(num);
	}
	
	void RecoveryMP(int num) {
		MainCharacter.ss.particlesCollected += num;
		MainCharacter.ss.UpdateParticlesCollected();
	}

	/// <summary>
	/// Removing a handler that was never added leaves the delegate unchanged, so both are removed
	/// without checking the type.
	/// </summary>
	void OnDestroy() {
		recovery -= RecoveryHP;
		recovery -= RecoveryMP;
	}
}

/*
 * Fires the item's game event through ObjectsGeneratorStageMode, at the origin, after the base use
 * has spent one item; the event name is read once in Init.
 */
using UnityEngine;

public class ConsumableUse_Event : ConsumableUse {
	string eventName = string.Empty;

	protected override void Init() {
		base.Init();
		eventName = item.gameEvent;
	}
	
	protected override void DoUse() {
		base.DoUse();
		ObjectsGeneratorStageMode.instance.FireConsumableEvent(Vector3.zero, eventName);
	}
}

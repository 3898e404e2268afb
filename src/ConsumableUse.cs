/*
 * Base behaviour for using a consumable from an in-game item row. Init takes the item from the
 * UIConsumableItemRowInGame on the same object. A click checks canUseItem, then DoUse spends one
 * item, blocks reuse for the longer of cooldown and duration, and starts the row's cooldown
 * display. Subclasses add their effect after calling base.DoUse. The component destroys itself
 * once the amount reaches zero.
 */
using UnityEngine;
using System.Collections;

/*--------------------------------------
 * Base class for consumable items use
 --------------------------------------*/
public abstract class ConsumableUse : MonoBehaviour {
	public ConsumableItem item;
	
	UIConsumableItemRowInGame itemRow;

	bool isUsed;

	protected ConsumableUse(){
	}

	public bool canUseItem {
		get {
			// The row must be off cooldown, no earlier use may still be running, at least one item
			// must be left, the character must not be dying and the stage must not be passed this
			// round.
			return itemRow.isReady && !isUsed && item.amount > 0 && !MainCharacter.bc.isDying && !StageManager.currentStage.isPassedThisGameRound;
		}
	}
	void Start () {
		Init();
	}
	
	void Update () {
		itemRow.UpdateRow();
		// Removing the component stops further clicks from reaching a used-up item.
		if(item.amount == 0)
			Destroy(this);
	}
	
	void OnClick() {
		// Rainbow Run items are ignored, without the error sound, while the character does not
		// allow a rainbow.
		if(item.gameEvent == "Rainbow Run" && !MainCharacter.bc.allowRainbow){
			return;
		}
		
		if(canUseItem) {
			DoUse();
			// Refreshes the row's count at once, and removes this component if that was the last
			// item.
			Update();
			StartCoroutine(itemRow.DoCooldownCoroutine());
		} else {
			AudioManager.instance.PlayGamingSoundEffect(AudioManager.GamingSoundEffect.Error);
		}
	}
	
	protected virtual void Init() {
		itemRow = transform.GetComponent<UIConsumableItemRowInGame>();
		if(itemRow != null) {
			item = itemRow.item;
		}
		if (item == null) {
			Debug.Log(GetType() + "==> Item is null.");
		}
	}
	
	IEnumerator ToggleDependsOnDuration() {
		// Items with neither duration nor cooldown never set isUsed, so they can be used again at
		// once.
		if(item != null && item.amount != 0 && item.duration == 0 && item.coolDown == 0) {
			yield break;
		}
		
		isUsed = true;
		// Waits for the longer of the two, e.g. cooldown 5 and duration 8 block reuse for 8
		// seconds.
		if(item.coolDown >= item.duration) {
			yield return new WaitForSeconds(item.coolDown);
		} else {
			yield return new WaitForSeconds(item.duration);
		}
		isUsed = false;
	}
	
	protected virtual void DoUse() { // virtual -> User can choose whether to implement or not
		item.SpendAmount();
		StartCoroutine(ToggleDependsOnDuration());
		GameAnalytics.UseConsumable(item);
	}
	
	public void DebugDoUse() {
		DoUse();
	}
}

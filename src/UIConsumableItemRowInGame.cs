/*
 * Shows a consumable in the gameplay HUD with a cooldown overlay whose objects are found by child
 * name in Start. DoCooldownCoroutine counts the label down once a second, and Update also ends the
 * cooldown once cooldownResetTime passes. cooldownRun lets a newer countdown supersede an older
 * one. Init clears the row and removes any ConsumableUse components before a new one is attached.
 */
using UnityEngine;
using System.Collections;

public class UIConsumableItemRowInGame : UIConsumableItemRow {

	GameObject 			cooldownGO;
	UILabel				cooldownLabel;
	float cooldownResetTime;
	/// <summary>
	/// Number of the latest countdown; an older coroutine stops when it sees a different value.
	/// </summary>
	int cooldownRun;
	public bool isReady 			= true;

	void Start() {
		item = null;
		cooldownGO			= transform.Find("Cooldown").gameObject;
		cooldownLabel		= cooldownGO.transform.Find("CoolDownLabel").GetComponent<UILabel>();
	}

	protected virtual void Update () {
		// Ends the cooldown on time even if the countdown coroutine was stopped.
		if(!isReady && Time.time > cooldownResetTime) {
			ResetCooldown();
		}
	}
	
	/// <summary>
	/// Left empty so in-game taps neither tick nor buy; use is handled by the ConsumableUse
	/// component on the same object.
	/// </summary>
	protected override void OnClick () {
	}
	
	public void Init() {
		item = null;
		cooldownGO.SetActive(false);
		cooldownLabel.text = string.Empty;
		isReady = true;
		
		var consumableUses = GetComponents<ConsumableUse>();
		if (consumableUses.Length > 0)
		{
			foreach (var cu in consumableUses)
			{
				Destroy(cu);
			}
		}
	}
	
	public override void UpdateRow() {
		// The row is hidden while it has no item.
		this.gameObject.SetActive(!(item == null));
		
		if(item == null || item.amount == 0) {
			iconSprite.spriteName = "box_brown";
			if(countLabel != null) {
				countLabel.gameObject.SetActive(false);
			}
			return;
		}
		
		if (countLabel != null) {
			if (item.amount > 0) {
				countLabel.gameObject.SetActive(true);
				countLabel.text 	= "x" + item.amount;
			}
			else {
				countLabel.gameObject.SetActive(false);
			}
		}
		
		if (string.IsNullOrEmpty(item.iconSpriteName)) return;
		iconSprite.spriteName 		= item.iconSpriteName;
		UIHelper.MakePixelPerfectFixWidth(iconSprite, 80);
	}
	
	public IEnumerator DoCooldownCoroutine() {
		// With no items left the overlay is shown and stays, as isReady is not cleared.
		if(item.amount == 0) {
			cooldownGO.SetActive(true);
			yield break;
		}
		
		isReady = false;
		// E.g. cooldown 3: the label reads 3, 2, 1, 0, one per second, while Update already resets
		// the row after 3 seconds.
		int countDown = item.coolDown + 1;
		cooldownResetTime = Time.time + item.coolDown;
		int run = ++cooldownRun;
		
		cooldownGO.SetActive(true);
		cooldownLabel.text = ""+countDown;
		while (countDown > 0 && run == cooldownRun) {
			countDown--;
			cooldownLabel.text = "" + countDown;
			yield return new WaitForSeconds(1);
		}
		
		// Only the latest countdown may reset, so an older one cannot end a newer cooldown early.
		if (run == cooldownRun) {
			ResetCooldown();
		}
	}
	
	void ResetCooldown() {
		cooldownGO.SetActive(false);
		cooldownLabel.text = string.Empty;
		isReady = true;
	}
	
	public void Reset() {
		transform.localScale = 1.2f*Vector3.one;
	}
}

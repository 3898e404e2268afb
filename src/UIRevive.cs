using System.Collections;
using UnityEngine;

/// <summary>
/// The revive prompt shown when the boy has fallen for good or sunk. Reviving is bought through
/// BillingManager (a single revive or a revive pack); giving up, or letting the countdown run out,
/// ends the run the way a failed stage ends (the dad's dishonor, then the ending).
/// askingRevive stays set from the question until the next run's Reset, so BoyController holds
/// the Dying state instead of dying again.
/// </summary>
public class UIRevive : MonoBehaviour {
	public static UIRevive instance;

	public static bool askingRevive = false;		// a prompt is pending or answered with give-up
	public static bool isReviving = false;			// DoReviveCoroutine is running
	public static int numRevived = 0;				// revives in this run
	public static bool isEnabled = true;			// buttons answer; false while a purchase waits

	public UILabel countdownLabel;
	public UILabel revivePriceLabel;
	public UILabel revivePackPriceLabel;
	public float answerSeconds = 10f;				// the prompt gives up by itself after this

	private float secondsLeft;
	private float lastTime;
	private static int askCount = 0;

	void Awake() {
		instance = this;
		Toggle(false);
	}

	void OnEnable() {
		lastTime = Time.unscaledTime;
	}

	void Update() {
		// Unscaled, so a slowed or stopped time scale does not stop the countdown.
		float now = Time.unscaledTime;
		float passed = now - lastTime;
		lastTime = now;

		// The countdown waits while a purchase is being answered.
		if (!isEnabled) return;

		secondsLeft -= passed;
		countdownLabel.text = string.Empty + Mathf.Max(0, Mathf.CeilToInt(secondsLeft));
		if (secondsLeft <= 0) {
			GiveUp();
		}
	}

	#region Static methods

	public static void Toggle(bool isShown = true) {
		instance.gameObject.SetActive(isShown);
		if (isShown) {
			isEnabled = true;
			instance.secondsLeft = instance.answerSeconds;
			instance.countdownLabel.text = string.Empty + Mathf.CeilToInt(instance.secondsLeft);
			instance.revivePriceLabel.text = BillingManager.GetProductPriceString(Constants.IAP_REVIVE);
			instance.revivePackPriceLabel.text = BillingManager.GetProductPriceString(Constants.IAP_REVIVE_PACK);
		}
	}

	/// <summary>
	/// Asks once per death; the prompt appears after delay seconds so the dying animation is seen.
	/// </summary>
	public static void AskRevive(float delay = 1f) {
		if (askingRevive || isReviving) return;
		askingRevive = true;
		CardCapsuleManager.instance.Pause(true);
		// Hosted on the boy, who stays active, since this panel is inactive until shown.
		MainCharacter.bc.StartCoroutine(instance.ShowAfterDelay(delay, ++askCount));
	}

	/// <summary>
	/// Called when a new run starts.
	/// </summary>
	public static void Reset() {
		askCount++;
		askingRevive = false;
		isReviving = false;
		numRevived = 0;
		isEnabled = true;
		if (instance != null) Toggle(false);
	}

	#endregion

	IEnumerator ShowAfterDelay(float delay, int ask) {
		yield return new WaitForSeconds(delay);
		// A Reset or a revive in between cancels this prompt.
		if (ask != askCount || !askingRevive || isReviving) yield break;
		Toggle(true);
	}

	#region Buttons

	public void Revive() {
		if (!isEnabled) return;
		isEnabled = false;
		// BillingManager sets isEnabled back when the purchase is answered; on success it runs
		// BoyController.DoReviveCoroutine, which hides this prompt.
		BillingManager.instance.StartCoroutine(BillingManager.instance.BuyRevive());
	}

	public void RevivePack() {
		if (!isEnabled) return;
		isEnabled = false;
		BillingManager.instance.StartCoroutine(BillingManager.instance.BuyRevivePack());
	}

	public void GiveUp() {
		if (!isEnabled) return;
		isEnabled = false;
		Toggle(false);
		// askingRevive stays set, so the boy is not asked again; the failed-stage ending takes
		// the state to Dead and BoyController shows the ending.
		MainCharacter.bc.ShowDishoner();
	}

	#endregion
}

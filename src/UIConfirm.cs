/*
 * Shows one shared yes/no dialog and runs the callback that belongs to the pressed button. The
 * static Show overloads store the callbacks, subtitle and timeout flag in static fields. They then
 * fill the labels and icon on the single scene instance set in Awake and may start a countdown
 * that ticks once per second. The many Show* helpers only supply localized text and callbacks.
 * ConfirmYes and ConfirmNo hide the dialog and then run the stored callback, and Hide clears the
 * callbacks; Awake must run before any Show call because every static member dereferences
 * instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIConfirm : MonoBehaviour {
	public static UIConfirm instance = null;

	public enum Type { Normal, Coin, Gem }

	/// <summary>
	/// While this is true, Show returns false and leaves the current dialog as it is; ConfirmYes
	/// and ConfirmNo set it back to false.
	/// </summary>
	public static bool locked;
	/// <summary>
	/// Show sets this when timeout is above zero, and Hide clears it; TimeoutCoroutine checks it on
	/// every tick, so clearing it ends the countdown.
	/// </summary>
	private static bool hasTimeout;

	private static EventDelegate.Callback yesCallback;
	private static EventDelegate.Callback noCallback;
	/// <summary>
	/// Kept apart from the label text because the countdown rebuilds the label from it every
	/// second.
	/// </summary>
	private static string subtitle;

	public UILabel titleLabel;
	public UILabel subtitleLabel;
	public Transform confirmIconHolder;
	public GameObject noBtnGO;

	public bool debugMode;

	public bool isShown { get { return gameObject.activeSelf; } }
	/// <summary>
	/// Follows the rule in Show: the No button is visible only when the two callbacks differ.
	/// </summary>
	public static bool isNoButtonShown { get {return instance.noBtnGO.activeSelf; } }

	void Awake () {
		instance = this;
	}

	void Start () {
		StartCoroutine(DoStartCoroutine());
	}
	
	/// <summary>
	/// Waits one frame before setting up. It then turns off the I2 Localize components so they do
	/// not replace the text that Show writes, enables the child camera, and hides the dialog until
	/// the first Show.
	/// </summary>
	IEnumerator DoStartCoroutine() {
		yield return null;
		titleLabel.GetComponent<I2.Loc.Localize>().enabled = false;
		subtitleLabel.GetComponent<I2.Loc.Localize>().enabled = false;
		transform.Find("Camera").camera.enabled = true;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Passes null for both callbacks, so the No button is hidden and Yes only closes the dialog.
	/// </summary>
	public static bool Show(Type type = Type.Normal, string title = "", string subtitle = "", int timeout = 0, int costAmount = -1) {
		return Show(null, null, type, title, subtitle, timeout, costAmount);
	}

	public static bool Show(EventDelegate.Callback thisYesCallback, EventDelegate.Callback thisNoCallback, Type type = Type.Normal, string thisTitle = "", string thisSubtitle = "", int timeout = 0, int costAmount = -1) {
		if (instance.debugMode)
			Debug.Log("UIConfirm:Show(" + thisYesCallback + "," + thisNoCallback + "," + type + "," + thisTitle + "," + thisSubtitle + "," + timeout + "," + costAmount + ")");

		// Callers get false when nothing was shown, and none of the stored state below is changed.
		if (locked) return false;

		yesCallback = thisYesCallback;
		noCallback = thisNoCallback;
		subtitle = thisSubtitle;
		hasTimeout = timeout > 0;

		instance.titleLabel.text = thisTitle;
		instance.subtitleLabel.text = subtitle;
		// Delegate equality compares target and method. Two null callbacks, or two separate
		// delegates built from the same static method, therefore hide the No button.
		// ShowNoInternet passes a callback and null, so both buttons appear.
		instance.noBtnGO.SetActive(noCallback != yesCallback);

		instance.gameObject.SetActive(true);

		// Hides every icon first so that only the one chosen below stays visible.
		TransformHelper.DisableChildren(instance.confirmIconHolder);
		switch (type) {
		case Type.Coin:
			instance.confirmIconHolder.Find("Coins").gameObject.SetActive(true);
			UILabel costLabel = instance.confirmIconHolder.Find("Coins/Label").GetComponent<UILabel>();
			// A cost of zero or more is shown as a number, so 25 shows "25"; the default of -1
			// shows the localized "OK" instead.
			if (costAmount >= 0) {
				costLabel.text = "" + costAmount;
			} else {
				costLabel.text = StringHelper.Localize("OK");
			}
			break;
		case Type.Gem:
			instance.confirmIconHolder.Find("HiggsBoson").gameObject.SetActive(true);
			costLabel = instance.confirmIconHolder.Find("HiggsBoson/Label").GetComponent<UILabel>();
			if (costAmount >= 0) {
				costLabel.text = "" + costAmount;
			} else {
				costLabel.text = StringHelper.Localize("OK");
			}
			break;
		default:
			instance.confirmIconHolder.Find("Normal").gameObject.SetActive(true);
			break;
		}

		// With a timeout of 3, the subtitle ends in (3), (2), (1) at one-second steps, and the
		// dialog hides about three seconds after it opens.
		if (hasTimeout) instance.StartCoroutine(instance.TimeoutCoroutine(timeout));
		if (TutorialManager.hasTutorialActive) TutorialManager.SetTriggerEvent(TutorialTriggerEvent.UIConfirm_Show);
		return true;
	}
	
	public static void ShowNoInternet(EventDelegate.Callback yesCallback) {
		Show(yesCallback, null, Type.Normal, StringHelper.Localize("Opps"), StringHelper.Localize("We demand internet!")+"\n\n"+StringHelper.Localize(" - Chicka Baby"));
	}
	
	public static void ShowNeedInternet(EventDelegate.Callback successCallback, EventDelegate.Callback checkCallback = null) {
		GameManager.internetCheckCallback = checkCallback;
		GameManager.internetSuccessCallback = successCallback;
		// Yes runs GameManager.CheckInternetAndDo, which is handed the two callbacks stored just
		// above. The No callback is null, so the No button is shown.
		Show(new EventDelegate.Callback(GameManager.CheckInternetAndDo), null, Type.Normal, StringHelper.Localize("We demand internet!"), StringHelper.Localize("Need internet to proceed. Connect now?"));
	}
	
	public static void ShowFailedNeedInternet() {
		Show(UIConfirm.Type.Normal, StringHelper.Localize("Failed"), StringHelper.Localize("Please try again later."));
	}
	
	public static void ShowNoCoins(EventDelegate.Callback yesCallback, EventDelegate.Callback noCallback = null) {
		Show(yesCallback, noCallback, Type.Normal, StringHelper.Localize("More Coins"), StringHelper.Localize("Not enough coins, would you like to create some coins from Higgs Boson?"));
	}
	
	public static void ShowNoGems(EventDelegate.Callback yesCallback, EventDelegate.Callback noCallback = null, int costGems = -1) {
		// The Gem icon with its cost appears only when a cost of zero or more is given; otherwise
		// the plain icon is used.
		Show(yesCallback, noCallback, costGems >= 0 ? Type.Gem : Type.Normal, StringHelper.Localize("More Higgs Bosons"), StringHelper.Localize("Not enough Higgs Bosons, buy some from CalriRio Studio?"), 0, costGems);
	}

	public static void ShowNoStamina(EventDelegate.Callback yesCallback, EventDelegate.Callback noCallback = null) {
		Show(yesCallback, noCallback, Type.Normal, StringHelper.Localize("Opps"), StringHelper.Localize("Running out of Energy, use some Higgs Bosons to rejuvenate?"));
	}
	
	public static void ShowInvalidDeck(EventDelegate.Callback yesCallback, EventDelegate.Callback noCallback = null) {
		Show(yesCallback, noCallback, Type.Normal, StringHelper.Localize("Opps"), StringHelper.Localize("You need to have at least 1 cards in your deck."));
	}
	
	public static void ShowSMSPurchaseFail() {
		Show(Type.Normal, StringHelper.Localize("Opps"), StringHelper.Localize("Fail on paying. Try again later."));
	}
	
	public static void ShowSMSPurchaseCancel() {
		Show(Type.Normal, StringHelper.Localize("Opps"), StringHelper.Localize("Payment has been cancelled."));
	}
	
	public static void ShowEndlessModeLockNotification() {
		Show(Type.Normal, StringHelper.Localize("Locked"), StringHelper.Localize("Sorry, you have to finish all tutorial stages to unlock it."));
	}
	
	public static void ShowNewStageLock(int starRequest, int starSum) {
		// The two counts fill the {0} and {1} placeholders of the localized text.
		Show(Type.Normal, StringHelper.Localize("Locked"), StringHelper.Localize("Sorry, you have to collect {0}/{1} stars to enter this stage.", starRequest.ToString(), starSum.ToString()));
	}
	
	public static void ShowNewWorldInWorking() {
		Show(Type.Normal, StringHelper.Localize("Locked"), StringHelper.Localize("New world is in working progress. Go to save the world in endless mode!"));
	}
	
	public static void ShowDeckIsLocked() {
		Show(Type.Normal, StringHelper.Localize("Locked"), StringHelper.Localize("You have to clear stage {0} to unlock deck.", 4.ToString()));
	}
	public static void ShowShopIsLocked() {
		Show(Type.Normal, StringHelper.Localize("Locked"), StringHelper.Localize("You have to clear stage {0} to unlock shop.", 5.ToString()));
	}
	
	public static void ShowGoBackFromPrepareSceneIsLocked() {
		Show(Type.Normal, StringHelper.Localize("Locked"), StringHelper.Localize("Big daddy wish you to clear stage 1-3."));
	}

	/// <summary>
	/// Each call rewrites the subtitle with the seconds left, wrapped in NGUI color tags, waits one
	/// second, and starts a new call with one second less. Reaching zero hides the dialog. Clearing
	/// hasTimeout through Hide stops the chain at its next call.
	/// </summary>
	IEnumerator TimeoutCoroutine(int timeout) {
		if (debugMode) Debug.Log("UIConfirm:DoTimeoutCoroutine("+timeout+")");
		if (hasTimeout) {
			if (timeout <= 0) {
				Hide();
				yield break;
			}
			// Clears the localization term so the component does not overwrite the countdown text.
			subtitleLabel.GetComponent<I2.Loc.Localize>().SetTerm(string.Empty);
			subtitleLabel.text = "[4c4c4c]" + subtitle + "[-] [ff2a2a](" + timeout + ")[-]";
			yield return new WaitForSeconds(1);
			StartCoroutine(TimeoutCoroutine(timeout - 1));
		}
	}

	/// <summary>
	/// Deactivating the object also stops any countdown coroutine running on it, as Unity does for
	/// inactive objects.
	/// </summary>
	public static void Hide() {
		yesCallback = null;
		noCallback = null;
		hasTimeout = false;
		instance.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The dialog is hidden before the callback runs, so a callback can open a new dialog through
	/// Show. Without a callback, the method returns before raising the tutorial hide event.
	/// </summary>
	public void ConfirmYes() {
		locked = false;
		gameObject.SetActive(false);
		if (yesCallback == null) return;
		EventDelegate.Execute(new List<EventDelegate> {new EventDelegate(yesCallback)});
		if (TutorialManager.hasTutorialActive) TutorialManager.SetTriggerEvent(TutorialTriggerEvent.UIConfirm_Hide);
	}

	/// <summary>
	/// Works like ConfirmYes, but with the No callback.
	/// </summary>
	public void ConfirmNo() {
		locked = false;
		gameObject.SetActive(false);
		if (noCallback == null) return;
		EventDelegate.Execute(new List<EventDelegate> {new EventDelegate(noCallback)});
		if (TutorialManager.hasTutorialActive) TutorialManager.SetTriggerEvent(TutorialTriggerEvent.UIConfirm_Hide);
	}
}

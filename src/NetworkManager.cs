/*
 * Tracks whether the ping server is reachable and makes callers wait for it. EnsureInternet is the
 * entry point: it skips pinging while lastSucceedTime is under 10 seconds old. Otherwise it runs
 * CheckInternet, which fetches the ping URL, reads a JSON status and fires the connected or
 * disconnected event when the state changes. The per-instance locked flag makes concurrent
 * EnsureInternet runs take turns, while the static flags and lastSucceedTime are shared by every
 * caller. In server mode, a failed ping keeps the caller waiting behind a retry prompt until a
 * ping succeeds.
 */
using System;
using Prime31;
using System.Collections;
using UnityEngine;

public class NetworkManager : MonoBehaviour {

	public static NetworkManager instance;
	public static bool isInitialized;
	public static bool isConnectedToInternet;
	/// <summary>
	/// True while a no-internet prompt is open; cleared by ResetNumRetry or Reset.
	/// </summary>
	public static bool askingRetry;
	
	private static bool isLoadingShown;
	
	public bool debugMode = false;
	
	/// <summary>
	/// Held across a ping so that only one EnsureInternet on this instance checks at a time; the
	/// others poll it once per frame.
	/// </summary>
	private bool locked = false;

	public static event Action connectedInternetEvent;
	public static event Action disconnectedInternetEvent;

	/// <summary>
	/// Outside server mode, a lost connection counts as offline; in server mode this is always
	/// false.
	/// </summary>
	public static bool isOffline {
		get { return isConnectedToInternet == false && (ServerSettings.SERVER_MODE == false); }
	}

	private void Awake() {
		instance = this;
	}

	public void Start() {
		if (GameManager.isNewInstall == false) StartCoroutine(InitializeCheckCoroutine());
	}

	private IEnumerator InitializeCheckCoroutine() {
		yield return StartCoroutine(instance.EnsureInternet(false));

		// The prompt gets Start as its retry action, so each retry reruns this whole check.
		if (ServerSettings.SERVER_MODE && isConnectedToInternet == false && UIConfirm.instance != null) {
			UIConfirm.ShowNoInternet(Start);
		}
	}
	
	/// <summary>
	/// Starts 100 seconds in the past so the first check always pings: at unscaled time 0 the gap
	/// is 100, well over the 10-second window.
	/// </summary>
	private static float lastSucceedTime = -100f;
	
	/// <summary>
	/// isLoadingShown records whether this class put the dialog up, so repeated calls show or hide
	/// it only once. A dialog that is already visible is hidden before showing this one.
	/// </summary>
	private void ToggleLoading(bool isEnabled = true) {
		if (debugMode) Debug.Log("NetworkManager:ToggleLoading(" + isEnabled + ")");
		if (isEnabled) {
			if (isLoadingShown == false) {
				if (UILoadingDialogue.isLoading) UILoadingDialogue.Hide();
				UILoadingDialogue.Show("NetworkManager:ToggleLoading", 6000);
				
				isLoadingShown = true;
			}
		} else {
			if (isLoadingShown) {
				UILoadingDialogue.Hide();
				isLoadingShown = false;
			}
		}
	}
	
	/// <summary>
	/// Retry action for the prompt. Clearing askingRetry lets the EnsureInternet loop ping again,
	/// with the loading dialog shown meanwhile.
	/// </summary>
	public void ResetNumRetry() {
		askingRetry = false;
		ToggleLoading();
	}

	public void ForceInternet() {
		if (debugMode) Debug.Log("NetworkManager:ForceInternet()");
		StartCoroutine(EnsureInternet());
	}
	
	public IEnumerator EnsureInternet(bool ensureServerTime = true) {
		if (debugMode) Debug.Log("NetworkManager:EnsureInternet(" + ensureServerTime + ")");

		// Outside server mode, one ping is enough whatever its result, because lastSucceedTime is
		// set afterwards either way. For example, a failed ping at 20 s makes every call before 30
		// s return without pinging.
		if (ServerSettings.SERVER_MODE == false) {
			if (Time.unscaledTime - lastSucceedTime < 10f) {
				yield break;
			}
			while (locked) {
				if (debugMode) Debug.Log("NetworkManager:EnsureInternet - locked, waiting...");
				yield return null;
			}
			locked = true;

			// Checked again after taking the lock, because the coroutine that held it may have
			// just pinged.
			if (Time.unscaledTime - lastSucceedTime < 10f) {
				locked = false;
				yield break;
			}

			yield return StartCoroutine(CheckInternet());
			lastSucceedTime = Time.unscaledTime;

			// The lock is released before waiting on the server status flag, so other callers are
			// not held up by that wait.
			if (ensureServerTime && ServerManager.isServerTimeObtained == false && isConnectedToInternet) {
				locked = false;
				while (ServerManager.isServerStatusObrained == false) {
					yield return null;
				}
			}
			
			locked = false;
		} else {
			// Server mode trusts a recent ping only if it succeeded. When server time is wanted,
			// it also requires that ServerManager has reported its status.
			if (isConnectedToInternet && Time.unscaledTime - lastSucceedTime < 10f) {
				if (ensureServerTime == false || ServerManager.isServerStatusObrained) {
					yield break;
				}
			}
			while (locked) {
				yield return null;
			}
			locked = true;
			if (isConnectedToInternet && Time.unscaledTime - lastSucceedTime < 10f) {
				if (ensureServerTime == false || ServerManager.isServerStatusObrained) {
					locked = false;
					yield break;
				}
			}

			// The lock stays held through the retry loop below, so other callers wait until the
			// connection is back.
			yield return StartCoroutine(CheckInternet());
			if (isConnectedToInternet == false) {
				// Waits while the prompt is open and pings again after each retry; askingRetry
				// keeps one prompt open, and ResetNumRetry clears it so the next pass can ping and
				// prompt again.
				while (isConnectedToInternet == false) {
					if (askingRetry == false) {
						if (debugMode) Debug.Log("Show ask retry");
						ToggleLoading(false);
						
						askingRetry = true;
						UIConfirm.ShowNoInternet(ResetNumRetry);
					}
					
					yield return new WaitForSeconds(1f);
					if (askingRetry == false) yield return StartCoroutine(CheckInternet());
				}
				
				// Clearing askingRetry after success lets a later failure prompt again.
				Reset();
				
				ToggleLoading(false);
			}
			locked = false;
		}
	}
	
	/// <summary>
	/// The time parameter makes each ping URL distinct. The timeout uses unscaled time, so a paused
	/// or slowed game still times out on schedule.
	/// </summary>
	private IEnumerator CheckInternet() {
		if (debugMode) Debug.Log("NetworkManager:CheckInternet()");
		
		bool prevIsConnectedToInternet = isConnectedToInternet;
		
		var pingUrl = ServerURLs.pingURL + "t=" + WWW.EscapeURL(DateTime.Now.ToString());
		if (debugMode) Debug.Log(string.Format("NetworkManager:CheckInternet - Pinging {0}", pingUrl));
		
		var www = new WWW(pingUrl);
		yield return null;
		
		float pingTimoutTime = Time.unscaledTime + SettingConstants.TIMEOUT_PING;

		while (www.isDone == false) {
			if (Time.unscaledTime > pingTimoutTime) {
				if (debugMode) Debug.LogWarning(string.Format("NetworkManager:CheckInternet - Ping timout-ed. Ping timout time={0}, current time={1}", pingTimoutTime, Time.unscaledTime));
				isConnectedToInternet = false;
				// A timeout counts as disconnected; the event fires only on a change from
				// connected.
				if (prevIsConnectedToInternet) disconnectedInternetEvent.fire();
				yield break;
			}
			if (debugMode) Debug.Log(string.Format("NetworkManager:CheckInternet - Ping timout time={0}, current time={1}", pingTimoutTime, Time.unscaledTime));
			yield return null;
		}
		
		try {
			if (string.IsNullOrEmpty(www.error) == false) {
				if (debugMode) Debug.LogWarning(string.Format("NetworkManager:CheckInternet - Server error: {0}", www.error));
				isConnectedToInternet = false;
			} else {
				// Only a JSON object whose status is "success" counts as connected. Any other
				// body, or an exception while parsing, counts as disconnected.
				var returnParam = (Hashtable)MiniJSON.jsonDecode(www.text);
				if (returnParam != null && returnParam.ContainsKey("status") && returnParam["status"].ToString() == "success")
				{
					isConnectedToInternet = true;
				}
				else
				{
					isConnectedToInternet = false;
				}
			}
		} catch {
			isConnectedToInternet = false;
		}
		
		// In server mode this is the only place lastSucceedTime moves, so only successful pings
		// open the 10-second window.
		if (isConnectedToInternet) lastSucceedTime = Time.unscaledTime;
		
		if (debugMode) Debug.Log(string.Format("NetworkManager:CheckInternet - prevIsConnectedToInternet={0}, isConnectedToInternet={1}", prevIsConnectedToInternet, isConnectedToInternet));
		
		if (prevIsConnectedToInternet && isConnectedToInternet == false) {
			disconnectedInternetEvent.fire();
			if (debugMode) Debug.Log("NetworkManager:CheckInternet - Fire disconnected Internet events");
		} else if (prevIsConnectedToInternet == false && isConnectedToInternet) {
			connectedInternetEvent.fire();
			if (debugMode) Debug.Log("NetworkManager:CheckInternet - Fire connected Internet events");
		}
		
		if (debugMode) Debug.Log(string.Format("NetworkManager:CheckInternet - Ping returned, isConnectedToInternet={0}", isConnectedToInternet));
	}

	/// <summary>
	/// Clears only the prompt flag. StaticReset also forgets the connection state, the last ping
	/// time and every event subscriber.
	/// </summary>
	public static void Reset() {
		askingRetry = false;
	}

	public static void StaticReset() {
		Reset();
		isConnectedToInternet = false;
		lastSucceedTime = -100f;

		connectedInternetEvent = null;
		disconnectedInternetEvent = null;
	}
}

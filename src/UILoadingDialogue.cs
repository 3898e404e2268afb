/*
 * Shows a shared loading overlay while a named operation runs, and enforces both a minimum display
 * time and a timeout. Show records the caller name, a timeout deadline and a minimum-visible
 * deadline in static fields. Hide either hides at once or defers until that minimum has passed.
 * FixedUpdate completes deferred hides, and on timeout it logs, posts an error through
 * ServerManager, runs the timeout callback, hides and resets NetworkManager. DoHide resets all of
 * this shared state so the next Show starts fresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UILoadingDialogue : MonoBehaviour
{
	private const float MIN_SHOWN_TIME = 1f;
	private const float MAX_SHOWN_TIME = 10f;
	private const string FILENAME_LOADING_MESSAGE = "LoadingMessage";
	public static UILoadingDialogue instance;
	private static List<string> loadingMessages = new List<string>();
	/// <summary>
	/// Set in Awake. OnEnable picks an index in [0, count) because the int Random.Range excludes
	/// its upper bound.
	/// </summary>
	private static int loadingMessagesCount = -1;
	private static float timeoutTime = -1;
	private static float canHideTime = -1f;
	private static bool isReadyToTurnOff = false;
	private static EventDelegate.Callback timeoutCallback;

	public UILabel loadingMessageLabel;
	public static bool isEnabled = true;
	/// <summary>
	/// The "empty" marker lets the first OnEnable at scene load skip picking a message and switch
	/// to the real empty value, which Show then treats as nothing shown.
	/// </summary>
	private static string functionName = "empty";
	public bool debugMode;

	public static bool isLoading
	{
		get { return instance.gameObject.activeSelf; }
	}

	void Awake()
	{
		instance = this;
		isEnabled = true;

		var loadingMessageTextAsset = Resources.Load(FILENAME_LOADING_MESSAGE) as TextAsset;
		string[] lines = CSVHelper.SplitCsvToRows(loadingMessageTextAsset, false, false);
		for (int i = 0; i < lines.Length; i++)
		{
			var line = lines[i].Trim();
			if (!string.IsNullOrEmpty(line))
			{
				loadingMessages.Add(line);
			}
		}
		loadingMessagesCount = loadingMessages.Count;
	}

	void Start()
	{
		StartCoroutine(DoStartCoroutine());
	}

	IEnumerator DoStartCoroutine()
	{
		// Waits one frame, then enables the overlay camera and deactivates the overlay until Show
		// is called.
		yield return null;
		transform.Find("Camera").camera.enabled = true;
		gameObject.SetActive(false);
	}

	void OnEnable()
	{
		if (functionName == "empty")
		{
			functionName = string.Empty;
			return;
		}

		loadingMessageLabel.text = StringHelper.Localize(loadingMessages[Random.Range(0, loadingMessagesCount)]);
	}

	void FixedUpdate()
	{
		// Completes a Hide that arrived before the minimum display time ran out.
		if (isReadyToTurnOff && Time.unscaledTime > canHideTime)
		{
			isReadyToTurnOff = false;
			DoHide();
		}

		// Fires once timeoutTime has passed, e.g. Show at t=5 with interval 3 sets 8,
		// so timeout fires after t=8.
		if (timeoutTime >= 0 && Time.unscaledTime > timeoutTime)
		{
			Debug.LogWarning(functionName + " not responding, please check!");
			ServerManager.StartPostError(0, functionName + " not responding", string.Empty);

			if (timeoutCallback != null)
			{
				EventDelegate.Execute(new List<EventDelegate>() { new EventDelegate(timeoutCallback) });
			}

			DoHide();
			StopAllCoroutines();
			NetworkManager.Reset();
		}
	}

	/// <summary>
	/// When disabled, this logs and returns without recording anything. A non-positive interval
	/// falls back to MAX_SHOWN_TIME, so Show at t=20 with -1 times out after t=30. While
	/// NetworkManager.askingRetry is set, the name and timeout are recorded but the overlay stays
	/// off and the callback is not stored.
	/// </summary>
	public static void Show(string thisFunctionName = "", float timeoutInterval = -1, EventDelegate.Callback thisTimoutCallback = null)
	{
		if (!string.IsNullOrEmpty(functionName))
		{
			Debug.LogWarning("Loading already shown by \"" + functionName + "\", now \"" + thisFunctionName + "\", please double check.");
		}

	    if (instance.debugMode)
		{
			Debug.Log("UILoadingDialogue:Show(" + thisFunctionName + "," + timeoutInterval + ")");	
		}

		if (!isEnabled)
		{
			return;
		}

		timeoutTime = timeoutInterval <= 0 ? Time.unscaledTime + MAX_SHOWN_TIME : Time.unscaledTime + timeoutInterval;
		functionName = thisFunctionName;
		
		if (NetworkManager.askingRetry)
		{
			return;
		}
		
		instance.gameObject.SetActive(true);
		
        // Max keeps the later deadline across overlapping shows. Show at t=5 gives 6, and a second
        // Show at t=5.5 moves it to 6.5.
        canHideTime = Mathf.Max(canHideTime, Time.unscaledTime + MIN_SHOWN_TIME);
		timeoutCallback = thisTimoutCallback;
	}

	public static void Hide()
	{
		if (instance.debugMode)
		{
			Debug.Log("UILoadingDialogue:Hide()");
		}

		// Too early, so the hide is flagged and FixedUpdate runs it once canHideTime passes.
		if (Time.unscaledTime < canHideTime)
		{
			if (instance.debugMode)
			{
				Debug.Log("UILoadingDialogue:Hide - Can not hide yet.");
			}

			isReadyToTurnOff = true;
		}
		else
		{
			DoHide();
		}
	}

	public static void UpdateText(string txt)
	{
		instance.loadingMessageLabel.text = txt;
	}

	private static void DoHide()
	{
		instance.gameObject.SetActive(false);
		// Setting timeoutTime to -1 stops FixedUpdate's timeout check until the next Show.
		timeoutTime = -1;
		canHideTime = -1;
		isReadyToTurnOff = false;
		functionName = string.Empty;
	}
}

using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Stamina (energy): a run costs one. Below the maximum it comes back one point every
/// SECONDS_STAMINA_REFILL, counted from the saved time of the last change, so it also comes back
/// while the game is closed. Bought or gifted stamina may go above the maximum; it then does not
/// grow until it is spent below it.
///
/// Saved in PlayerPrefs as the stamina at a time: "Stamina" and "StaminaTime" (ticks of
/// ServerManager.serverTime). The server's value (SetStamina) replaces it in server mode.
/// </summary>
public class StaminaManager : MonoBehaviour
{
	public bool debugMode;

	public static StaminaManager instance;

	/// <summary>
	/// Whether the stamina came from the server this session, so Start need not ask for it.
	/// </summary>
	public static bool obtainedServerStamina = false;

	private const string KEY_STAMINA = "Stamina";
	private const string KEY_STAMINA_TIME = "StaminaTime";
	private const float SECONDS_UPDATE_UI = 1f;

	static int maxStamina { get { return SettingConstants.NUM_MAX_STAMINA; } }
	static int secondsRefill { get { return SettingConstants.SECONDS_STAMINA_REFILL; } }

	static bool isLoaded = false;
	static int savedStamina;
	static DateTime savedTime;

	static DateTime now { get { return ServerManager.serverTime; } }

	/// <summary>
	/// The stamina now, with what came back since it was saved.
	/// </summary>
	public static int currentStamina
	{
		get
		{
			Load();
			if (savedStamina >= maxStamina) return savedStamina;
			int refilled = (int)Math.Floor(Math.Max(0, (now - savedTime).TotalSeconds) / secondsRefill);
			return Mathf.Min(maxStamina, savedStamina + refilled);
		}
	}

	/// <summary>
	/// Seconds until the next point comes back; 0 at or above the maximum.
	/// </summary>
	static int secondsToNextStamina
	{
		get
		{
			Normalize();
			if (savedStamina >= maxStamina) return 0;
			double elapsed = Math.Max(0, (now - savedTime).TotalSeconds);
			return Mathf.Max(0, secondsRefill - (int)elapsed);
		}
	}

	#region Unity
	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// (Re)starts: in server mode asks the server for the stamina once a session, then keeps
	/// the status bar's stamina up to date.
	/// </summary>
	public void Start()
	{
		if (ServerSettings.SERVER_MODE && !obtainedServerStamina && MyInfo.myID > 0 && ServerManager.instance != null)
		{
			StartCoroutine(ServerManager.instance.GetStamina(value => {
				obtainedServerStamina = value;
				UpdateStamina();
			}));
		}
		CancelInvoke("UpdateStamina");
		InvokeRepeating("UpdateStamina", 0f, SECONDS_UPDATE_UI);
	}
	#endregion

	#region Stamina
	/// <summary>
	/// Takes stamina for a run; false, taking nothing, when there is not enough.
	/// </summary>
	public static bool SpendStamina(int amount)
	{
		int stamina = currentStamina;
		if (amount < 0 || stamina < amount)
		{
			Debug.LogWarning("StaminaManager:SpendStamina(" + amount + ") refused, stamina is " + stamina + ".");
			return false;
		}
		Normalize();
		// Spending from the maximum starts the refill clock now.
		if (savedStamina >= maxStamina) savedTime = now;
		savedStamina -= amount;
		Save();
		return true;
	}

	public static void AddStamina(int amount)
	{
		Normalize();
		savedStamina = Mathf.Max(0, savedStamina + amount);
		Save();
	}

	/// <summary>
	/// The stamina the server holds, as it was at dateUpdated; it refills from then on.
	/// </summary>
	public static void SetStamina(int stamina, DateTime dateUpdated)
	{
		isLoaded = true;
		savedStamina = Mathf.Max(0, stamina);
		savedTime = dateUpdated == default(DateTime) ? now : dateUpdated;
		Save();
	}

	/// <summary>
	/// Fills up to the maximum; stamina above it stays.
	/// </summary>
	public static void FillStamina()
	{
		if (currentStamina < maxStamina) SetStamina(maxStamina, now);
	}

	/// <summary>
	/// A new account's stamina: full.
	/// </summary>
	public static void Reset()
	{
		SetStamina(maxStamina, now);
	}

	/// <summary>
	/// Forgets what was read, so the next use reads PlayerPrefs again and Start asks the server
	/// again.
	/// </summary>
	public static void StaticReset()
	{
		isLoaded = false;
		obtainedServerStamina = false;
	}

	/// <summary>
	/// Saves the points that came back and shows the stamina on the status bar: its bar and
	/// number, and the time to the next point (or "MAX").
	/// </summary>
	public void UpdateStamina()
	{
		Normalize();
		if (UIStatusBar.instance == null) return;
		UIStatusBar.UpdateStaminaBar();
		int seconds = secondsToNextStamina;
		if (seconds <= 0) UIStatusBar.FeedStaminaText();
		else UIStatusBar.FeedStaminaText(StringHelper.SecondsToMinutesStr(seconds));
	}

	/// <summary>
	/// Queues the "energy is full" local notification for when the stamina will be full, if it is
	/// not full now.
	/// </summary>
	public static void FillLocalNotification()
	{
		int stamina = currentStamina;
		if (stamina >= maxStamina) return;
		int seconds = secondsToNextStamina + (maxStamina - stamina - 1) * secondsRefill;
		NotificationLocalManager.FillFixedTimeNotificationList("Your energy is full! Come back and play!", DateTime.Now.AddSeconds(seconds));
	}
	#endregion

	#region Saved state
	static void Load()
	{
		if (isLoaded) return;
		isLoaded = true;
		if (!PlayerPrefs.HasKey(KEY_STAMINA))
		{
			// First launch: full.
			savedStamina = maxStamina;
			savedTime = now;
			Save();
			return;
		}
		savedStamina = PlayerPrefs.GetInt(KEY_STAMINA, maxStamina);
		long ticks;
		savedTime = long.TryParse(PlayerPrefs.GetString(KEY_STAMINA_TIME, string.Empty), out ticks) ? new DateTime(ticks) : now;
		// A saved time in the future (the clock was turned back) counts from now.
		if (savedTime > now) savedTime = now;
	}

	/// <summary>
	/// Moves the points that came back into the saved stamina, keeping the part of a point that is
	/// still coming.
	/// </summary>
	static void Normalize()
	{
		Load();
		if (savedStamina >= maxStamina) return;
		int refilled = (int)Math.Floor(Math.Max(0, (now - savedTime).TotalSeconds) / secondsRefill);
		if (refilled <= 0) return;
		if (savedStamina + refilled >= maxStamina)
		{
			savedStamina = maxStamina;
			savedTime = now;
		}
		else
		{
			savedStamina += refilled;
			savedTime = savedTime.AddSeconds(refilled * secondsRefill);
		}
		Save();
	}

	static void Save()
	{
		PlayerPrefs.SetInt(KEY_STAMINA, savedStamina);
		PlayerPrefs.SetString(KEY_STAMINA_TIME, savedTime.Ticks.ToString());
	}
	#endregion
}

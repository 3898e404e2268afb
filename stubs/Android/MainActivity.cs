// Stands in for the Java class com.calririo.go2school.MainActivity, the game's activity with the
// carrier billing (EGame) SDK, as src/EGameAndroidManager.cs calls it: Init, Pay, MoreGame, ExitGame.
// It is the billing stand-in: Pay answers unpaid, by sending the failure key "FAILED" to the
// callback "OnCallback" of the game object named in the call (UnitySendMessage: at the next frame).
// Only a test's own call may make it answer paid: PayAnswersPaid (default false; never set by the
// start or by src). ExitGame answers "EXIT", the key that quits. Each call is kept in calls.
using System.Collections.Generic;
using UnityEngine;

namespace JavaStandIns
{
	[JavaClass("com.calririo.go2school.MainActivity")]
	public static class MainActivity
	{
		public const string CallbackMethod = "OnCallback";

		/// <summary>For tests only: Pay answers "SUCCESS" while this is true.</summary>
		public static bool PayAnswersPaid;

		/// <summary>The calls made, e.g. "Pay(key, BillingManager)", oldest first.</summary>
		public static readonly List<string> calls = new List<string>();

		public static bool initialized { get; private set; }

		public static void Init(Activity activity)
		{
			initialized = true;
			calls.Add("Init()");
		}

		public static void Pay(Activity activity, string key, string resultListener)
		{
			calls.Add("Pay(" + key + ", " + resultListener + ")");
			Debug.Log("MainActivity.Pay(" + key + ") answers " + (PayAnswersPaid ? "paid" : "unpaid"));
			UnityPlayer.UnitySendMessage(resultListener, CallbackMethod, PayAnswersPaid ? "SUCCESS" : "FAILED");
		}

		/// <summary>On the phone this opens the carrier's page of more games; here it is only kept.</summary>
		public static void MoreGame(Activity activity)
		{
			calls.Add("MoreGame()");
		}

		/// <summary>On the phone the SDK asks the player to confirm; here the answer is always to quit.</summary>
		public static void ExitGame(Activity activity, string resultListener)
		{
			calls.Add("ExitGame(" + resultListener + ")");
			UnityPlayer.UnitySendMessage(resultListener, CallbackMethod, "EXIT");
		}
	}
}

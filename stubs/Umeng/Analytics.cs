// Stands in for the Umeng analytics SDK's Analytics class: nothing is sent anywhere; each call is
// logged with its values (Debug.Log) and kept in Analytics.calls, the last calls in order, which
// tests read. GA (the game-analytics half) records into the same list.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
	public class Analytics
	{
		/// <summary>How many of the latest calls are kept.</summary>
		public const int MaxKeptCalls = 500;

		/// <summary>The last calls, oldest first, e.g. "Analytics.Event(Buy_Key, , 50)".</summary>
		public static readonly List<string> calls = new List<string>();

		protected static void Record(string call, params object[] values)
		{
			string line = call + "(" + string.Join(", ", values.Select(Format)) + ")";
			calls.Add(line);
			if (calls.Count > MaxKeptCalls)
				calls.RemoveRange(0, calls.Count - MaxKeptCalls);
			Debug.Log("Umeng " + line);
		}

		static string Format(object value)
		{
			var dict = value as Dictionary<string, string>;
			if (dict != null)
				return "{" + string.Join(", ", dict.Select(kv => kv.Key + "=" + kv.Value)) + "}";
			return value == null ? string.Empty : System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Record("Analytics.StartWithAppKeyAndChannelId", appKey, channelId); }
		public static void UpdateOnlineConfig() { Record("Analytics.UpdateOnlineConfig"); }
		public static void SetLogEnabled(bool value) { Record("Analytics.SetLogEnabled", value); }
		public static void onPause() { Record("Analytics.onPause"); }
		public static void onKillProcess() { Record("Analytics.onKillProcess"); }
		public static void PageBegin(string pageName) { Record("Analytics.PageBegin", pageName); }
		public static void PageEnd(string pageName) { Record("Analytics.PageEnd", pageName); }
		public static void Event(string eventId) { Record("Analytics.Event", eventId); }
		public static void Event(string eventId, Dictionary<string, string> attributes) { Record("Analytics.Event", eventId, attributes); }
		public static void Event(string eventId, Dictionary<string, string> attributes, int value) { Record("Analytics.Event", eventId, attributes, value); }
	}
}

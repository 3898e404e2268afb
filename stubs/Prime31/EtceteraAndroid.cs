// Stands in for Prime31's EtceteraAndroid local notifications, i.e. the phone's notification
// service: nothing is shown; what is scheduled and cancelled is kept (scheduled, cancelled) and each
// scheduled notification gets a request code, 1 and up (0 is never given out).
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		public class Notification
		{
			public int requestCode;
			public long secondsFromNow;
			public string title, subtitle, tickerText, extraData;
		}

		/// <summary>Notifications scheduled and not cancelled, in the order they were scheduled.</summary>
		public static readonly List<Notification> scheduled = new List<Notification>();

		/// <summary>Request codes passed to cancelNotification, in order.</summary>
		public static readonly List<int> cancelled = new List<int>();

		static int lastRequestCode;

		/// <summary>A requestCode of -1 (or less) asks for a new code; the code used is returned.</summary>
		public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
		{
			if (requestCode <= 0)
				requestCode = ++lastRequestCode;
			else if (requestCode > lastRequestCode)
				lastRequestCode = requestCode;
			scheduled.RemoveAll(n => n.requestCode == requestCode);
			scheduled.Add(new Notification { requestCode = requestCode, secondsFromNow = secondsFromNow, title = title, subtitle = subtitle, tickerText = tickerText, extraData = extraData });
			Debug.Log("EtceteraAndroid.scheduleNotification(" + secondsFromNow + ", " + title + ", " + subtitle + ", " + tickerText + ", " + extraData + ") = " + requestCode);
			return requestCode;
		}

		public static void cancelNotification(int requestCode)
		{
			cancelled.Add(requestCode);
			scheduled.RemoveAll(n => n.requestCode == requestCode);
			Debug.Log("EtceteraAndroid.cancelNotification(" + requestCode + ")");
		}
	}
}

/*
 * Schedules and cancels Android local notifications through EtceteraAndroid as the app pauses and
 * resumes. On pause, if notifications are enabled, it may schedule a daily noon reminder series,
 * then schedules each queued fixed-time notification whose time is still ahead. The IDs returned
 * by scheduling are kept in static lists so that resuming, disabling notifications or the setter
 * can cancel them together. PlayerPrefs keeps the enabled flag, the date of the first reminder
 * series and a flag that ends the series for good.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class NotificationLocalManager : MonoBehaviour {
	
	const string KEY_NOTIFICATION_LOCAL_STOPPED	= "NotificationLocalStopped";
	const string KEY_NOTIFICATION_LOCAL_FIRST_MSG_DATE	= "FirstLocalMsgDate";

	public static NotificationLocalManager instance;

	/// <summary>
	/// Queued by FillFixedTimeNotificationList; an entry stays queued across pauses and leaves only
	/// when scheduling it returns 0.
	/// </summary>
	static List<FixTimeNotification> fixTimeNotificationList = new List<FixTimeNotification>();

	#region Welcome Back Notification
	static List<int> welcomeBackNotificationIDs = new List<int>();
	public static List<int> fixTimeNotificationIDs = new List<int>();
	static string msgTitle = "Go2School";
	static string msgSubTitle = "We miss you";
	static string welcomeBackMsgBody = "We've missed you on board. Come back mate!";
	static string extraData  = "local-notification";

	static string loginMSGSubTitle		= "Collect your daily gift!";
	/// <summary>
	/// A property, so the remaining day count is read from UILoginGift each time a series is
	/// scheduled.
	/// </summary>
	static string loginMSGBody			{get {return "Play {0} more days to unlock new Character!".Localize(new string[]{string.Empty + UILoginGift.DaysForFido()});}}

	#endregion

	static bool _isNotificationEnabled = true;

	public static bool isNotificationEnabled {
		get { return _isNotificationEnabled; }
		// Persists the choice; turning off cancels what is pending, while turning on schedules
		// nothing until the next pause.
		set { 
				_isNotificationEnabled = value; 
				PlayerPrefs.SetInt("NoticeEnabled", _isNotificationEnabled ? 1 : 0);

				if(!_isNotificationEnabled)
					ClearScheduledNotifications();
			}
	}
	
	/// <summary>
	/// Static state outlives a single instance, so it is reset here before the saved enabled flag
	/// is loaded, which defaults to enabled.
	/// </summary>
	void Awake () {
		instance = this;
		fixTimeNotificationList.Clear();
		welcomeBackNotificationIDs.Clear();
		fixTimeNotificationIDs.Clear();
		ClearScheduledNotifications();
		_isNotificationEnabled = PlayerPrefs.GetInt("NoticeEnabled", 1) == 1;
	}

	/// <summary>
	/// Returns days+1 IDs: the first push at the next pushHour:00:00, then one per day after it. At
	/// 09:30:15 with pushHour 12, firstPushSec = 3*3600-1800-15 = 8985, which is noon today; at
	/// 14:10:00 it is 86400-7200-600 = 78600, which is noon tomorrow. When pushHour equals the
	/// current hour, the first push is tomorrow.
	/// </summary>
	static List<int> SendRepeatFixedTimeNotifications (int pushHour, int days, string msgTitle, string msgSubTitle, string msgBody, string axtra, int requestCode = -1) {
		// Get the current time which is well be used to compare
		List<int> requestCodeList = new List<int>();
		int currentHour = System.DateTime.Now.Hour;
		int currentMinute = System.DateTime.Now.Minute;
		int currentSecond = System.DateTime.Now.Second;
		long firstPushSec;
		if(pushHour>currentHour){
			/// if the given push hour are ahead of the current time today, just push the first message today at push hour.
			firstPushSec = (pushHour-currentHour)*3600-currentMinute*60-currentSecond;
			requestCodeList.Add(EtceteraAndroid.scheduleNotification( firstPushSec, msgTitle.Localize(), msgSubTitle.Localize(), msgBody.Localize(), axtra.Localize(), -1 ));
		}else{
			/// or push it tomorrow
			firstPushSec = 86400-(currentHour-pushHour)*3600-currentMinute*60-currentSecond;
			requestCodeList.Add(EtceteraAndroid.scheduleNotification( firstPushSec, msgTitle.Localize(), msgSubTitle.Localize(), msgBody.Localize(), axtra.Localize(), -1 ));
		}
		for(int i=1; i<days+1; i++){
			firstPushSec += 86400;
			requestCodeList.Add(EtceteraAndroid.scheduleNotification( firstPushSec, msgTitle.Localize(), msgSubTitle.Localize(), msgBody.Localize(), axtra.Localize(), -1 ));
		}
		
		return requestCodeList;
	}
	
	/// <summary>
	/// Returns 0 when pushTime is not in the future, which ScheduleNotificationOnPause reads as
	/// failure; otherwise the delay is TotalSeconds rounded to whole seconds.
	/// </summary>
	static int SendFixedTimeNotification (System.DateTime pushTime, string msgTitle, string msgSubTitle, string msgBody, string axtra, int requestCode = -1) {
		// Get the current time which is well be used to compare
		System.DateTime currentTime = System.DateTime.Now;
		int currentHour = System.DateTime.Now.Hour;
		int currentMinute = System.DateTime.Now.Minute;
		int currentSecond = System.DateTime.Now.Second;

		long firstPushSec = 0;
		int pushSchedule = 0;
		if(pushTime>currentTime){
			System.TimeSpan t = pushTime.Subtract(currentTime);
			firstPushSec = System.Convert.ToInt64(t.TotalSeconds);
			pushSchedule = SendDelayNotification(firstPushSec, msgTitle, msgSubTitle, msgBody, axtra, -1);
		}
		
		return pushSchedule;
	}

	static int SendDelayNotification (long delaySec, string msgTitle, string msgSubTitle, string msgBody, string axtra, int requestCode = -1) {
		return EtceteraAndroid.scheduleNotification( delaySec, msgTitle.Localize(), msgSubTitle.Localize(), msgBody.Localize(), axtra.Localize(), -1 );
	}
	
	/// <summary>
	/// Called with the pause state; resuming cancels everything that was scheduled.
	/// </summary>
	public static void ScheduleNotificationOnPause (bool paused){
		if(paused) {
			if(!isNotificationEnabled)	return;
			// The series needs three things: it was not stopped before, seven days have not passed
			// since the first series, and login days remain. StopNotificationPushAfter can set the
			// stopped flag itself, and it runs only when the flag is not already set.
			if(PlayerPrefs.GetInt(KEY_NOTIFICATION_LOCAL_STOPPED, 0) != 1 && !StopNotificationPushAfter(new TimeSpan(7,00,00,00)) && UILoginGift.DaysForFido()>0){
				// Bye bye notice
				welcomeBackNotificationIDs.AddRange(SendRepeatFixedTimeNotifications(12, 7, msgTitle, loginMSGSubTitle, loginMSGBody, extraData, -1));
				// Stores the date only on the first series, so the seven-day window counts from
				// there.
				RecordNotificationDate();
			}

			// Loop to push notifications in the Notification List
			if(fixTimeNotificationList.Count>0) {
				for(int i=0; i<fixTimeNotificationList.Count; i++){
					FixTimeNotification n = fixTimeNotificationList[i];
					int pushID = 0;
					pushID = SendFixedTimeNotification(n.pushTime, n.msgTitle, n.msgSubTitle, n.msgBody, n.extraData, -1);
					if(pushID == 0){
						// push schedule failed due to past time, or push is disabled
						// abort & remove notice from list
						fixTimeNotificationList.Remove(n);
						// Stepping i back after the removal keeps the element that moved into this
						// slot from being skipped.
						i--;
					}else{
						// add notification id to kill queue
						fixTimeNotificationIDs.Add(pushID);
					}
				}
			}
		}else{
			ClearScheduledNotifications();
		}
	}
	
	static void ClearScheduledNotifications(){
		ClearScheduledNotificationsOnAndroid(welcomeBackNotificationIDs);
		ClearScheduledNotificationsOnAndroid(fixTimeNotificationIDs);
	}

	/// <summary>
	/// Parses the stored "year/month/day/hour/minute/second" date. It returns false when that is
	/// empty or does not split into six parts. Once more than the interval has passed, it sets the
	/// stopped flag and returns true.
	/// </summary>
	static bool StopNotificationPushAfter (System.TimeSpan interval){
		string msgDateStorage = PlayerPrefs.GetString(KEY_NOTIFICATION_LOCAL_FIRST_MSG_DATE);
		if(msgDateStorage != string.Empty){
			string[] allDateFragments = msgDateStorage.Split(new char[]{'/'});
			if(allDateFragments.Length == 6){
				DateTime firstMsgDate = new DateTime(Convert.ToInt32(allDateFragments[0]),Convert.ToInt32(allDateFragments[1]),Convert.ToInt32(allDateFragments[2]),Convert.ToInt32(allDateFragments[3]),Convert.ToInt32(allDateFragments[4]),Convert.ToInt32(allDateFragments[5]));
				System.TimeSpan currentInterval = System.DateTime.Now.Subtract(firstMsgDate);
				if(currentInterval > interval){
					PlayerPrefs.SetInt(KEY_NOTIFICATION_LOCAL_STOPPED,1);
					return true;
				}else{
					return false;
				}
			}else{
				return false;
			}
		}else{
			return false;
		}
	}

	static void RecordNotificationDate (){
		string msgDateStorage = PlayerPrefs.GetString(KEY_NOTIFICATION_LOCAL_FIRST_MSG_DATE);
		if(string.IsNullOrEmpty(msgDateStorage)){
			string year = System.DateTime.Now.Year.ToString();
			string month = System.DateTime.Now.Month.ToString();
			string hour = System.DateTime.Now.Hour.ToString();
			string day = System.DateTime.Now.Day.ToString();
			string min = System.DateTime.Now.Minute.ToString();
			string sec = System.DateTime.Now.Second.ToString();
			// The fields are written in the same order that StopNotificationPushAfter passes them
			// to the DateTime constructor.
			PlayerPrefs.SetString(KEY_NOTIFICATION_LOCAL_FIRST_MSG_DATE, year + "/" + month + "/" + day + "/" + hour+ "/" + min+ "/" + sec);
			PlayerPrefs.SetInt(KEY_NOTIFICATION_LOCAL_STOPPED,0);
		}
	}

	public static void FillFixedTimeNotificationList(string msg, System.DateTime pushTime){
		FixTimeNotification notice = new FixTimeNotification(msg, pushTime);
		fixTimeNotificationList.Add(notice);
	}

	public static void FillAttackEventLocalNotification(){
		if(QuestDatabase.GetWhenToActivateQuest()>0){
			string text = "City is under attack! Save the world now!";
			// The quest's activation delay is read as seconds from now, and only a positive delay
			// is queued.
			System.DateTime pushTime = System.DateTime.Now.AddSeconds(QuestDatabase.GetWhenToActivateQuest());
			FillFixedTimeNotificationList(text,pushTime);
		}
	}

	/// <summary>
	/// Cancels each ID, then empties the caller's list, so the shared static lists are reset as
	/// well.
	/// </summary>
	public static void ClearScheduledNotificationsOnAndroid(List<int> ids){
		if(ids.Count > 0){
			foreach(int i in ids){
				EtceteraAndroid.cancelNotification(i);
			}
			ids.Clear();
		}
	}
	
}

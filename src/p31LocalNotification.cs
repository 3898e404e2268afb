/*
 * Holds the text of a local notification, to be shown either after a delay in seconds
 * (DelayTimeNotification) or at a fixed DateTime (FixTimeNotification).
 */
using UnityEngine;
using System;

class DelayTimeNotification
{
	public long delaySec;
	public string msgTitle;
	public string msgSubTitle;
	public string msgBody;
	public string extraData;
	
	/// <summary>
	/// Both constructors set the same fixed title and extraData tag, and use the message as both
	/// subtitle and body.
	/// </summary>
	public DelayTimeNotification(string msg, long sec)
	{
		delaySec = sec;
		msgTitle = "Go2School";
		msgSubTitle = msg;
		msgBody = msg;
		extraData = "local-notification";
	}
}

class FixTimeNotification
{
	public DateTime pushTime;
	public string msgTitle;
	public string msgSubTitle;
	public string msgBody;
	public string extraData;
	 
	public FixTimeNotification(string msg, DateTime time)
	{
		pushTime = time;
		msgTitle = "Go2School";
		msgSubTitle = msg;
		msgBody = msg;
		extraData = "local-notification";
	}
}

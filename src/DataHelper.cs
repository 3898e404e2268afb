/*
 * Turns birthday and gender strings into values: the year after the last slash, an age in whole
 * 365-day years measured against the server clock, and an analytics gender enum.
 */
using System;
using UnityEngine;
using Umeng;


public static class DataHelper
{
	public static int GetBirthdayYear(string birthday)
	{
		var birthdayString = birthday.Split((@"/").ToCharArray());
		var year = 0;
		// A failed parse leaves year at 0, so a bad string returns 0.
		Int32.TryParse(birthdayString[birthdayString.Length - 1], out year);
		return year;
	}

	public static int GetAge(string birthday)
	{
		var birttdayDate = Convert.ToDateTime(birthday);
		var birthdayDays = (ServerManager.serverTime - birttdayDate).TotalDays;

		return Mathf.FloorToInt((float)birthdayDays / 365);
	}

	public static GA.Gender GetGender(string gender)
	{
		switch (gender)
		{
			case "male":
				return GA.Gender.Male;
			case "female":
				return GA.Gender.Female;
			default:
				return GA.Gender.Unknown;
		}
	}
}

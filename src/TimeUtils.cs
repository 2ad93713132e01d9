/*
 * Converts Unix seconds, read as UTC from 1970, to local time.
 */
using UnityEngine;
using System;

public class TimeUtils {
	public static DateTime UnixTimeStampToDateTime( double unixTimeStamp )
	{
		DateTime dt = new DateTime(1970,1,1,0,0,0,0);
		dt = dt.AddSeconds(unixTimeStamp).ToLocalTime();
		return dt;
	}
}

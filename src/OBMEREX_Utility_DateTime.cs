/*
 * Converts between the device clock and whole-second UNIX times measured from a UTC epoch.
 */
using System;

/// <summary>
/// 日時の汎用関数。UNIX時間は1970-01-01 00:00:00 UTCからの秒数。
/// </summary>
public static class OBMEREX_Utility_DateTime
{
	private static readonly DateTime UnixEpoch = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );

	/// <summary>
	/// 端末の現在時刻のUNIX時間
	/// </summary>
	public static int GetNowUnixTime()
	{
		// The cast drops the fractional second.
		return (int)( DateTime.UtcNow - UnixEpoch ).TotalSeconds;
	}

	/// <summary>
	/// UNIX時間を端末のローカル時刻にする
	/// </summary>
	public static DateTime GetLocalTime( int a_unixTime )
	{
		// AddSeconds gives UTC, and ToLocalTime then applies the device's time zone.
		return UnixEpoch.AddSeconds( a_unixTime ).ToLocalTime();
	}
}

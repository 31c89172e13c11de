/*
 * Estimates the current server time in Unix seconds without asking the server again. Receive
 * records the server's time together with the local clock at that moment, and Update adds the
 * local seconds elapsed since then. The remaining methods measure a span from that estimate to a
 * future or past Unix time. They split it into days, hours, minutes and seconds, then pick a
 * localized UI message with the largest nonzero unit substituted.
 */
using UnityEngine;

using BCR.Network;
using BCR.Network.Task;

// -------------------------------------------------------------------------
// Class - BCR_UserData_Time
// -------------------------------------------------------------------------
public class BCR_UserData_Time
{
	/// <summary>
	/// diff holds the total seconds; days is not capped, while for non-negative spans hours run 0
	/// to 23 and minutes and seconds 0 to 59.
	/// </summary>
	public class Time
	{
		public int days;
		public int hours;
		public int minutes;
		public int seconds;
		public int diff;
	}

	//取得時点のunixtime
	private int	mLastRealTimeSinceStartup;
	//サーバから取得したunixtime
	private int mServerRealTime;
	/// <summary>
	/// Server time as of the last Receive; the estimate is built on top of it.
	/// </summary>
	private int mServerCurrenTime;
	public const int Week	   = 7;
	public const int TwoWeeks  = Week * 2;

	// -------------------------------------------------------------------------
	// constructor

	public BCR_UserData_Time()
	{
	}

	//更新
	public void Update()
	{
		// Must be called regularly, because between Receive calls the estimate only advances here.
		UpdateRealTime();
	}

	//サーバーからレスポンスが帰ってきたタイミングで次を位置づけ
	public void Receive( int current_time )
	{
		// The local clock is read in the same call that stores the server value, so both mark the
		// same moment.
		mLastRealTimeSinceStartup = GetTime();
		mServerCurrenTime = current_time;

		UpdateRealTime();
	}

	/// <summary>
	/// これが現在時刻
	/// </summary>
	/// <returns>The real time.</returns>
	public int GetRealTime()
	{
		return mServerRealTime;
	}

	/// <summary>
	/// レスポンスが帰ってきた時の時間。ここは見に行かない方がいいかもしれない
	/// </summary>
	/// <returns>The receive time.</returns>
	public int GetReceiveTime()
	{
		return mServerCurrenTime;
	}

	/// <summary>
	/// 未来から現在を引いて残りを出す系
	/// </summary>
	/// <returns>The end time.</returns>
	/// <param name="endTime">End time.</param>
	public Time GetEndTime( int endTime )
	{
		// Seconds left until endTime. Example: a diff of 90061 gives 1 day, 1 hour, 1 minute and 1
		// second. A past endTime gives a negative diff, and integer division then yields zero or
		// negative units.
		int diff = endTime - mServerRealTime;
		return new Time () {
			diff = diff, 
			days  = diff / 24 / 3600, 
			hours   = diff / 3600 % 24, 
			minutes = diff / 60 % 60, 
			seconds = diff % 60, 
		};

	}

	/// <summary>
	///  過去から現在までの差
	/// </summary>
	/// <returns>The prev time.</returns>
	/// <param name="prevTime">Prev time.</param>
	public Time GetPrevTime( int prevTime )
	{
		// Same split as GetEndTime, but for time elapsed since prevTime.
		int diff = mServerRealTime - prevTime;
		return new Time () {
			diff = diff, 
			days  = diff / 24 / 3600, 
			hours   = diff / 3600 % 24, 
			minutes = diff / 60 % 60, 
			seconds = diff % 60, 
		};

	}

	public string			GetLimitTime(int _unixTime)
	{
		BCR_ParamMessageManager m = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;

		string time = string.Empty;
		Time end = this.GetEndTime( _unixTime );
		// Checked from the largest unit down; an expired or under-a-minute time has every unit
		// below 1 and falls to the last branch.
		if ( end.days >= 1 )
		{
			//UI_Common_MoreThanOneDay
			time = m.GetMessage( sheet, "UI_Common_MoreThanOneDay" ).Replace( "[VALUE]", end.days.ToStringBCR() );
		}
		else if ( end.hours >= 1 )
		{
			//UI_Common_LessThanDay
			time = m.GetMessage( sheet, "UI_Common_LessThanDay" ).Replace( "[VALUE]", end.hours.ToStringBCR() );
		}
		else if ( end.minutes >= 1 )
		{
			//UI_Common_OneHourOrLess
			time = m.GetMessage( sheet, "UI_Common_OneHourOrLess" ).Replace( "[VALUE]", end.minutes.ToStringBCR() );
		}
		else
		{
			//UI_Common_LessThanOneMinute
			time = m.GetMessage( sheet, "UI_Common_LessThanOneMinute" );
		}
		return time;
	}

	public string			GetLoginTime(int _loginTime)
	{
		// ログイン時間との差分を求める
		int diff = mServerRealTime - _loginTime;
		Time time = new Time ();
		time.diff    = diff;
		time.days    = diff / 24 / 3600;
		time.hours   = diff / 3600 % 24;
		time.minutes = diff / 60 % 60;
		time.seconds = diff % 60;

		// 差分を変換
		string timeStr = string.Empty;

		// Spans of 14 days or more all read as 2 weeks, and 7 to 13 days read as 1 week.
		if ( time.days >= BCR_UserData_Time.TwoWeeks )
		{
			// 2週間以上前
			timeStr = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_LastSignIn_W" );
			timeStr = timeStr.Replace( "[WW]", "2" );
		}
		else if ( time.days >= Week )
		{
			// 1週間以上前
			timeStr = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_LastSignIn_W" );
			timeStr = timeStr.Replace( "[WW]", "1" );
		}
		else if ( time.days >= 1 )
		{
			// 1日以上前
			timeStr = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_LastSignIn_D" );
			timeStr = timeStr.Replace( "[DD]", time.days.ToString() );
		}
		else if ( time.hours >= 1 )
		{
			// 1時間以上前
			timeStr = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_LastSignIn_h" );
			timeStr = timeStr.Replace( "[hh]", time.hours.ToString() );
		}
		else if ( time.minutes >= 1 )
		{
			// 1分以上前
			timeStr = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_LastSignIn_m" );
			timeStr = timeStr.Replace( "[mm]", time.minutes.ToString() );
		}
		else
		{
			// 1分のみ
			timeStr = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_LastSignIn_m" );
			// Under one minute, including a login time after the estimated now, still reads as one
			// minute.
			timeStr = timeStr.Replace( "[mm]", "1" );
		}

		return timeStr;
	}
	public string			GetLogTime(int _unixTime)
	{
		BCR_ParamMessageManager m = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_ParamMessageManager.Sheet sheet = BCR_ParamMessageManager.Sheet.UI;

		string time = string.Empty;
		Time end = this.GetPrevTime( _unixTime );
		if ( end.days >= 1 )
		{
			time = m.GetMessage( sheet, "UI_MassiveEV_LogTime_d" ).Replace( "[dd]", end.days.ToString() );
		}
		else if ( end.hours >= 1 && end.minutes >= 1 )
		{
			// The combined message needs both hours and minutes nonzero, so 2 h 0 m falls through
			// to the hours-only message.
			time = m.GetMessage( sheet, "UI_MassiveEV_LogTime_hm" ).Replace( "[hh]", end.hours.ToString() ).Replace( "[mm]", end.minutes.ToString() );
		}
		else if ( end.hours >= 1 )
		{
			time = m.GetMessage( sheet, "UI_MassiveEV_LogTime_h" ).Replace( "[hh]", end.hours.ToString() );
		}
		else if ( end.minutes >= 1 )
		{
			time = m.GetMessage( sheet, "UI_MassiveEV_LogTime_m" ).Replace( "[mm]", end.minutes.ToString() );
		}
		else
		{
			time = m.GetMessage( sheet, "UI_Common_LessThanOneMinute" );
		}
		return time;
	}

	private void UpdateRealTime()
	{
		// Example: Receive at local time 500 with server time 1000, then Update at local time 530,
		// gives 1030.
		mServerRealTime = mServerCurrenTime + (GetTime() - mLastRealTimeSinceStartup);
	}

	private int GetTime()
	{
		return OBMEREX_Utility_DateTime.GetNowUnixTime();
	}


}

using System;
using System.Collections.Generic;

/// <summary>
/// Push registration and local notifications. There is no device here: the register id is made
/// once by Register, and a notification is only a record in m_notifies (kind and the unix time it
/// would fire), standing in for the device's notification service.
/// </summary>
public class BCR_PushNotifyManager : OBMEREX_SingletonMonoBehaviour<BCR_PushNotifyManager>
{
	public const string NOTIFY_TICKET_MB = "ticket_m";
	public const string NOTIFY_TICKET_SB = "ticket_s";

	public class Notify
	{
		public string kind;
		public int time;
	}

	private string m_registerId = null;
	private List<Notify> m_notifies = new List<Notify>();

	public void Register()
	{
		if( m_registerId == null )
		{
			m_registerId = Guid.NewGuid().ToString( "N" );
		}
	}

	/// <summary>
	/// Null until Register.
	/// </summary>
	public string GetRegisterId()
	{
		return m_registerId;
	}

	/// <summary>
	/// Replaces the ticket notifications: one for each ticket kind at the unix time it is full again,
	/// unless that time has passed or push notices are off.
	/// </summary>
	public void NotifyTicket( int mb_time, int sb_time )
	{
		m_notifies.RemoveAll( c => c.kind == NOTIFY_TICKET_MB || c.kind == NOTIFY_TICKET_SB );
		if( BCR_UserData.Instance.IsPushOff() )
		{
			return;
		}
		AddNotify( NOTIFY_TICKET_MB, mb_time );
		AddNotify( NOTIFY_TICKET_SB, sb_time );
	}

	public void CancelAllNotify()
	{
		m_notifies.Clear();
	}

	private void AddNotify( string kind, int time )
	{
		if( time > OBMEREX_Utility_DateTime.GetNowUnixTime() )
		{
			m_notifies.Add( new Notify{ kind = kind, time = time } );
		}
	}
}

/*
 * Keeps observers per notification name in one shared instance. A post calls SendMessage with the
 * notification's name on each live observer, so the receiving method must carry that name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 通知センター。AddObserverで通知名ごとに受け手を登録し、PostNotificationで受け手の同名メソッドを
/// SendMessageで呼ぶ。破棄された受け手は通知のときに外す。
/// </summary>
public class OBMEREX_NotificationCenter
{
	private static OBMEREX_NotificationCenter s_defaultCenter;

	private Dictionary<string, List<Component>> m_observers = new Dictionary<string, List<Component>>();

	public static OBMEREX_NotificationCenter DefaultCenter()
	{
		if( s_defaultCenter == null )
		{
			s_defaultCenter = new OBMEREX_NotificationCenter();
		}
		return s_defaultCenter;
	}

	public void AddObserver( Component a_observer, string a_name )
	{
		List<Component> observers;
		if( !m_observers.TryGetValue( a_name, out observers ) )
		{
			observers = new List<Component>();
			m_observers.Add( a_name, observers );
		}
		// An observer is stored only once per name, however often it is added.
		if( !observers.Contains( a_observer ) )
		{
			observers.Add( a_observer );
		}
	}

	public void PostNotification( Notification a_notification )
	{
		List<Component> observers;
		if( !m_observers.TryGetValue( a_notification.name, out observers ) )
		{
			return;
		}
		// Destroyed components compare equal to null in Unity, so they are dropped here.
		observers.RemoveAll( c => c == null );
		// Looping over a copy keeps the loop valid if a receiver adds observers during delivery.
		foreach( Component observer in observers.ToArray() )
		{
			observer.SendMessage( a_notification.name, SendMessageOptions.DontRequireReceiver );
		}
	}
}

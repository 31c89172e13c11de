/*
 * Holds a notification's sending component and name, both set by its constructor.
 */
using UnityEngine;

/// <summary>
/// OBMEREX_NotificationCenterで送る通知
/// </summary>
public class Notification
{
	public Component	sender;
	public string		name;

	public Notification( Component a_sender, string a_name )
	{
		sender	= a_sender;
		name	= a_name;
	}
}

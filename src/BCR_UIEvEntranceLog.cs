/*
 * Fills a log label with an event's war log entries and fades it in or out with an alpha tween.
 * Setup builds the text by prefixing a welcome line, with the localized event name put in for
 * [EVName], the first time a given event id is seen, then adding each entry's formatted time and
 * message.
 */
using UnityEngine;
using System.Collections.Generic;
using BCR.Network.Task;


public class BCR_UIEvEntranceLog : MonoBehaviour {



	/// <summary>
	/// The m log.
	/// </summary>
	[SerializeField]
	OBMEREX_UILabel m_log = null;


	/// <summary>
	/// The m tween alpha.
	/// </summary>
	[SerializeField]
	TweenAlpha m_tweenAlpha = null;

	


	/// <summary>
	/// Tweens the play.
	/// </summary>
	public void TweenPlay()
	{
		m_tweenAlpha.PlayForward();
	}


	/// <summary>
	/// Tweens the play reverse.
	/// </summary>
	public void TweenPlayReverse()
	{
		m_tweenAlpha.PlayReverse();
	}


    public void Setup(List<EventWarLog> logs, string ev_name_key,int event_id)
    {
		string str = string.Empty;

		// The id is saved here, so the welcome text shows only until this event id is recorded;
		// later calls show only the entries.
		if( !OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsJoinEventIdLog(event_id) )
		{
			OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddJoinEventIdLog( event_id );

			string event_name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Battle, ev_name_key );
			str = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_MassiveEV_Log_Welcom" );
			str = str.Replace(@"[EVName]",event_name);
			str += "\n\n";
		}

		// An empty list leaves just the welcome text, or an empty label once the id is already
		// recorded.
		for( int i = 0;i < logs.Count;i++ )
		{			
			string dateTime = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetLogTime(logs[i].time);
			str = str + dateTime + "\n";
			str = str + logs[i].msg + "\n\n";
		}	
		
		m_log.text = str; 
    }
}

/*
 * Reports a tutorial state number to the tutorial API and, once the server answers without error,
 * records the same number locally in BCR_UserData. The state moves from the constructor into the
 * request on the first Start. Later Starts resend that same request after calling SetupSessionID.
 */
using UnityEngine;
using OBMEREX.Network.Task;
using OBMEREX.Network;

namespace BCR.Network.Task
{
	public class TaskUserTutorial : BCR_NetworkTaskBase
	{	
		#region クラス定義

		// Input
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int	tutorial_state;

			public override string GetCommandUrl()
			{
				return	OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(	BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.USER_Tutorial )	);
			}
		}
	
		// Response
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public override string ToString ()
			{
				return LitJson.JsonMapper.ToJson(this);
			}
		}
	
		#endregion

		int m_tutorial_state;
		HttpRequestParam m_req;

		public TaskUserTutorial( int _tutorial_state, bool ignore_error, CallbackComplete cmp_func, CallbackError error_func )
		{
			m_tutorial_state = _tutorial_state;
			SetCallcakComplete( cmp_func );
			SetCallcakError( error_func );
			SetIgnoreError( ignore_error );
		}
	
		public override bool Start()
		{
			if( m_req == null )
			{
				m_req = new HttpRequestParam();

				m_req.tutorial_state = m_tutorial_state;
			}
			else
			{
				m_req.SetupSessionID();
			}
			SetConnection( HttpConnection.StartRequest( m_req ) );
			
			return	true;
		}
		
		// 成功したか
		public override bool Done()
		{
			base.Done();

			HttpResponseParam	param	=	GetResponse<HttpResponseParam>();
			if( param == null )
			{
				return	false;
			}

			if( !IsError() )
			{
				// Stores the value this task sent, m_tutorial_state, rather than anything read
				// from the response, which has no fields of its own. With an error response
				// nothing is stored, but Done still returns true.
				OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.ReceiveTutorialState( m_tutorial_state );
			}
			return	true;
		}
	}	
}

/*
 * Sends a message string to the user-message API as an HTTP task. Start builds the request once
 * and reuses it on later calls, and Done reads back a response that has no fields of its own.
 */
using UnityEngine;
using OBMEREX.Network.Task;
using OBMEREX.Network;

namespace BCR.Network.Task
{
	public class TaskUserSetMessage : BCR_NetworkTaskBase
	{	
		#region クラス定義

		// Input
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public string message;

			public override string GetCommandUrl()
			{
				return	OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(	BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.USER_Message )	);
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

		string m_message;
		HttpRequestParam m_req;

		/// <summary>
		/// Unlike the record and tutorial tasks, this constructor makes no SetIgnoreError call, so
		/// whatever the base class holds by default applies.
		/// </summary>
		public TaskUserSetMessage( string mes, CallbackComplete cmp_func, CallbackError error_func )
		{
			m_message = mes;
			SetCallcakComplete( cmp_func );
			SetCallcakError( error_func );
		}
	
		public override bool Start()
		{
			if( m_req == null )
			{
				m_req = new HttpRequestParam();

				m_req.message = m_message;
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

			// Done returns false only when no response object comes back. Otherwise it returns
			// true whether or not IsError reports an error, and it stores nothing.
			HttpResponseParam	param	=	GetResponse<HttpResponseParam>();
			if( param == null )
			{
				return	false;
			}

			if( !IsError() )
			{
			}
			return	true;
		}
	}	
}

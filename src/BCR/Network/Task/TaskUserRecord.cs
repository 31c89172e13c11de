/*
 * Sends a type and a value to the user-record API as an HTTP task. The constructor stores the two
 * numbers, the callbacks and the ignore-error flag. Start builds the request and opens the
 * connection. Done reads back a response that has no fields of its own, and nothing from it is
 * stored.
 */
using UnityEngine;
using OBMEREX.Network.Task;
using OBMEREX.Network;

namespace BCR.Network.Task
{
	public class TaskUserRecord : BCR_NetworkTaskBase
	{	
		#region クラス定義

		// Input
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			public int	type;
			public int	value;

			public override string GetCommandUrl()
			{
				return	OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(	BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.USER_Record )	);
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

		int m_type;
		int m_value;
		HttpRequestParam m_req;

		public TaskUserRecord( int _type, int _value, bool ignore_error, CallbackComplete cmp_func, CallbackError error_func )
		{
			m_type = _type;
			m_value = _value;
			SetCallcakComplete( cmp_func );
			SetCallcakError( error_func );
			SetIgnoreError(ignore_error);
		}
	
		/// <summary>
		/// The first call copies m_type and m_value into a new request. Later calls keep that
		/// request and only call SetupSessionID on it before sending it again, so the original
		/// values are resent.
		/// </summary>
		public override bool Start()
		{
			if( m_req == null )
			{
				m_req = new HttpRequestParam();

				m_req.type = m_type;
				m_req.value = m_value;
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
			}
			return	true;
		}
	}	
}

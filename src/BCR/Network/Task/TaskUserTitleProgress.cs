/*
 * Fetches the user's title progress with a request that carries no fields beyond its base. On a
 * response without error, it hands the returned title list to the BCR_UserData singleton. Start
 * builds the request on the first call and reuses it afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using OBMEREX.Network.Task;
using OBMEREX.Network;

namespace BCR.Network.Task
{
	public class TaskUserTitleProgress : BCR_NetworkTaskBase
	{	
		#region クラス定義

		// Input
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{

			public override string GetCommandUrl()
			{
				return	OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl(	BCR_NetworkInterface.GetAPIName( BCR_NetworkInterface.API.USER_TitleProgress )	);
			}
		}

		// Response
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			/// <summary>
			/// Filled from the response JSON. Done passes on only titles, not title_progress.
			/// </summary>
			public List<int> titles;
			public List<TitleProgress> title_progress;
			public override string ToString ()
			{
				return LitJson.JsonMapper.ToJson(this);
			}
		}
	
		#endregion

		HttpRequestParam m_req;
	
		public TaskUserTitleProgress( CallbackComplete cmp_func, CallbackError error_func )
		{
			SetCallcakComplete( cmp_func );
			SetCallcakError( error_func );
		}
	
		public override bool Start()
		{
			if( m_req == null )
			{
				m_req = new HttpRequestParam();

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
				// This runs only when IsError is false, so an error response leaves BCR_UserData
				// untouched by this task, yet Done still returns true.
				OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.ReceiveTitles( param.titles );
			}
			return	true;
		}
	}	
}

/*
 * Donates an amount of cash to the event war. On success it passes the cash value from the reply
 * to the user's status. The team total in the reply is parsed but not applied here.
 */
using System;

using LitJson;

using P31RestKit;

using OBMEREX.Network;

using BCR.Main;

namespace BCR.Network.Task
{
	public class TaskEventWarDonation : BCR_NetworkTaskBase
	{
		private int m_cash;
		public TaskEventWarDonation(int cash,CallbackComplete cmp_func, CallbackError error_func)
		{
			SetCallcakComplete (cmp_func);
			SetCallcakError (error_func);
			
			m_cash = cash;
		}
		
		public override bool Start ()
		{
			// Each Start builds a fresh request from m_cash; no request object is kept between
			// attempts.
			var param = new HttpRequestParam();
			param.cash = m_cash;
			
			SetConnection (HttpConnection.StartRequest (param));
			return true;
		}		
		
		public override bool Done ()
		{
			base.Done ();
			
			// Response parse
			var resp = GetResponse<HttpResponseParam> ();
			if (null == resp) return false;
			
			if (!IsError ()) {
				var user = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
				
				// The value stored is the reply's cash, not the donated amount subtracted locally.
				user.Status().ReceiveCash(resp.cash);
			}
			return true;
		}
		
		[Serializable]
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{			
			public int cash;
			
			public override string GetCommandUrl ()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl (BCR_NetworkInterface.GetAPIName (BCR_NetworkInterface.API.EVENT_WarDonation));
			}
			
		}
		
		[Serializable]
		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public int cash;
			public UInt64 team_cash;
			
			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}	
	}
}

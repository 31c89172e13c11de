/*
 * Reports a Google Play purchase to the SHOP_GoldAndroid API over the HTTPS URL and, on success,
 * applies the returned gold to the player's status. The constructor packs the order id, product
 * id, developer payload, signature and original JSON into one BCR_GooglePurchase, and keeps price
 * and debug beside it. The first Start copies these into a cached request, and later Starts send
 * that request again after refreshing the session ID.
 */
using System;

using LitJson;

using OBMEREX;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskShopGoldAndroid : BCR_NetworkTaskBase
	{
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			/// <summary>
			/// price is sent as a string exactly as it was passed to the constructor, and debug is
			/// the int the constructor received.
			/// </summary>
			public string price;
			public int debug;
			public BCR_GooglePurchase purchase;

			public HttpRequestParam() :
				base() {}
			
			public override string GetCommandUrl()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl_HTTPS(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.SHOP_GoldAndroid));
			}
		}

		public class HttpResponseParam : HttpConnection.ResponseParamBase
		{
			public UserGold gold;
			
			public override string ToString()
			{
				return JsonMapper.ToJson(this);
			}
		}

		BCR_GooglePurchase mPurchase;
		int mDebug;
		string mPrice;
		private HttpRequestParam m_req;

		public TaskShopGoldAndroid(string order_id, String product_id, string developer_payload, string signature, string original_json, string price, int debug, TaskBase.CallbackComplete cmp_func, TaskBase.CallbackError error_func) : base()
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			// The five store fields are gathered into one object here, so Start only has to attach
			// it to the request.
			mPurchase = new BCR_GooglePurchase();
			mPurchase.order_id = order_id;
			mPurchase.product_id = product_id;
			mPurchase.developer_payload = developer_payload;
			mPurchase.signature = signature;
			mPurchase.original_json = original_json;
			mPrice = price;
			mDebug = debug;
		}
		
		public override bool Start()
		{
			if (m_req == null)
			{
				HttpRequestParam param = new HttpRequestParam();
				param.debug = mDebug;
				param.purchase = mPurchase;
				param.price = mPrice;
				m_req = param;
			}
			else
			{
				m_req.SetupSessionID();
			}

			SetConnection(HttpConnection.StartRequest(m_req));
			return true;
		}
		
		public override bool Done()
		{
			base.Done();
			// A null parsed response returns false, and a server error returns true with gold
			// unchanged.
			HttpResponseParam response = GetResponse<HttpResponseParam>();
			if (response == null)
			{
				return false;
			}
			
			if (IsError() == false)
			{
				//正常処理
				BCR_UserData ud = BCR_UserData.Instance;
				ud.Status().ReceiveGold(response.gold);
			}
			
			return true;
		}
	}
}

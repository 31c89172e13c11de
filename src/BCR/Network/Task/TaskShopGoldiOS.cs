/*
 * Reports an App Store purchase to the SHOP_GoldiOS API over the HTTPS URL and, on success,
 * applies the returned gold to the player's status. The constructor gathers the product id,
 * transaction id, base64 receipt and quantity into a BCR_StoreKitTransaction, and keeps price and
 * debug separately. The first Start copies these into a cached request, and later Starts send it
 * again after SetupSessionID.
 */
using LitJson;

using OBMEREX;
using OBMEREX.Network;
using OBMEREX.Network.Task;

namespace BCR.Network.Task
{
	public class TaskShopGoldiOS : BCR_NetworkTaskBase
	{
		public class HttpRequestParam : BCR_RequestParamBaseSIDUIDNID
		{
			/// <summary>
			/// price travels as a string, while quantity travels as an int inside the transaction
			/// object and debug as an int beside it.
			/// </summary>
			public string price;
			public int debug;
			public BCR_StoreKitTransaction transaction;

			public HttpRequestParam() :
				base() {}
			
			public override string GetCommandUrl()
			{
				return OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetApiUrl_HTTPS(BCR_NetworkInterface.GetAPIName(BCR_NetworkInterface.API.SHOP_GoldiOS));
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

		BCR_StoreKitTransaction mTransaction;
		int mDebug;
		string mPrice;
		private HttpRequestParam m_req;

		public TaskShopGoldiOS(string product_id, string transaction_id, string base64EncodedTransactionReceipt, int quantity, string price, int debug, TaskBase.CallbackComplete cmp_func, TaskBase.CallbackError error_func) : base()
		{
			SetCallcakComplete(cmp_func);
			SetCallcakError(error_func);

			// The four transaction fields are gathered into one object here, so Start only has to
			// attach it to the request.
			mTransaction = new BCR_StoreKitTransaction();
			mTransaction.product_id = product_id;
			mTransaction.transaction_id = transaction_id;
			mTransaction.base64EncodedTransactionReceipt = base64EncodedTransactionReceipt;
			mTransaction.quantity = quantity;
			mDebug = debug;
			mPrice = price;
		}
		
		public override bool Start()
		{
			if (m_req == null)
			{
				HttpRequestParam param = new HttpRequestParam();
				param.debug = mDebug;
				param.price = mPrice;
				param.transaction = mTransaction;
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

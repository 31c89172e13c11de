/// <summary>
/// An App Store purchase as sent to the server for checking (shop_gold_charge_ios).
/// </summary>
public class BCR_StoreKitTransaction
{
	public string product_id;
	public string transaction_id;
	public string base64EncodedTransactionReceipt;
	public int quantity;

	public override string ToString()
	{
		return LitJson.JsonMapper.ToJson( this );
	}
}

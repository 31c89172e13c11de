/// <summary>
/// A Google Play purchase as sent to the server for checking (shop_gold_charge_android).
/// </summary>
public class BCR_GooglePurchase
{
	public string order_id;
	public string product_id;
	public string developer_payload;
	public string signature;
	public string original_json;

	public override string ToString()
	{
		return LitJson.JsonMapper.ToJson( this );
	}
}

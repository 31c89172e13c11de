using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// A gacha; assets is JSON text.
	/// </summary>
	public class GachaInfo
	{
		public int id;
		public string name_key;
		public int price;
		public int type_price;
		public string assets;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

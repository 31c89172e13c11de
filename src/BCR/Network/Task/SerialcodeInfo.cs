using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// A serial code campaign; data is JSON text.
	/// </summary>
	public class SerialcodeInfo
	{
		public int id;
		public string data;
		public int not_before;
		public int not_after;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

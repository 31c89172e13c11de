using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// A banner; data is JSON text.
	/// </summary>
	public class Banner
	{
		public string data;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

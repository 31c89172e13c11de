using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// A notice; body is JSON text.
	/// </summary>
	public class Infomation
	{
		public int id;
		public string title;
		public string body;
		public int time;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

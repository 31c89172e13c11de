using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// A present in the present box.
	/// </summary>
	public class PresentInfo
	{
		public int pid;
		public string msg;
		public Reward reward;
		public int time;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Battle tickets: now of max, and time, the unix time they are full again.
	/// </summary>
	public class UserTicket
	{
		public int now;
		public int max;
		public int time;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Daily mission in detail; txt is JSON text.
	/// </summary>
	public class DailyMissionDetail
	{
		public int type;
		public int value;
		public int now;
		public int per;
		public Reward reward;
		public int time;
		public string txt;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Daily mission state.
	/// </summary>
	public class DailyMission
	{
		public int time;
		public int per;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

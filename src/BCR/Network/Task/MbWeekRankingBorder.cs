using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Points needed for a ranking percentile.
	/// </summary>
	public class MbWeekRankingBorder
	{
		public int percentile;
		public int point;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

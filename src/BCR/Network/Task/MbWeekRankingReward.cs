using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Rewards of a rank range (rank_a..rank_b or percentile_a..percentile_b).
	/// </summary>
	public class MbWeekRankingReward
	{
		public int rank_a;
		public int rank_b;
		public int percentile_a;
		public int percentile_b;
		public List<Reward> rewards;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

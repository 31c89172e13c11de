using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// The user's place in a weekly ranking; my_rank is null while the user has none.
	/// </summary>
	public class MbWeekRankingInfo
	{
		// Reward.type
		public enum EnumRewardType
		{
			CASH	= 1,
			GOLD	= 2,
			ARMOUR	= 4,
		}

		/// <summary>
		/// Rank, or when there is no exact rank the range (percentile), and its rewards.
		/// </summary>
		public class MyRank
		{
			public int rank;
			public int range;
			public List<Reward> rewards;

			public override string ToString ()
			{
				return JsonMapper.ToJson (this);
			}
		}

		public int my_point;
		public MyRank my_rank;
		public int week_agg_time;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

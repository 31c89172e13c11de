using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Result of a lottery (gacha or battle).
	/// </summary>
	public class LotteryResult
	{
		public List<Reward> rewards;
		public RewardResult reward_result;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

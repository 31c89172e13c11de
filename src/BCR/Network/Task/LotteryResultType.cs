namespace BCR.Network.Task
{
	/// <summary>
	/// Reward.type of lottery prizes, compared as plain ints (BCR_Define_Task.REWARD_TYPE numbers).
	/// </summary>
	public static class LotteryResultType
	{
		public const int WEAPON = 4;	// 武器 (装甲)
	}
}

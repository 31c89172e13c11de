/*
 * Reward type codes, also used as plain ints by LotteryResultType.WEAPON.
 */
namespace BCR.Network.Task
{
	public static class BCR_Define_Task
	{
		/// <summary>
		/// Reward.type
		/// </summary>
		public enum REWARD_TYPE
		{
			CASH	= 1,
			GOLD	= 2,
			TITLE	= 3,
			ARMOUR	= 4,
			LOADOUT	= 5,
			ITEM	= 6,
		}
	}
}

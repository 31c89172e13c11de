using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// What the user has after a grant: the lists are whole, cash and gold the new totals.
	/// </summary>
	public class RewardResult
	{
		public List<UserArmour> armours;
		public List<UserLoadout> loadouts;
		public List<int> titles;
		public List<UserItem> items;
		public UserGold gold;
		public int cash;
		public DailyMission dailymission;
		public List<LoadoutSell> loadout_sell;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// A running event; data_detail is JSON text.
	/// </summary>
	public class EventDetail
	{
		public string data_detail;
		public List<EventSpecialEffect> armour_table;
		public MbWeekRankingInfo ranking_info;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

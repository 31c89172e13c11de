/*
 * Top screen data held in public fields; ToString serialises the whole object, nested banners,
 * login bonus and events included, to JSON.
 */
using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Top screen data.
	/// </summary>
	public class TopPage
	{
		public int present_num;
		public int friend_offer;
		public List<Banner> banners;
		public LoginBonus login_bonus;
		public List<EventDetail> events;
		public List<int> infos;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

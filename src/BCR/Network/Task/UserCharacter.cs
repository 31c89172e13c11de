using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// A character of the user with what it has equipped.
	/// </summary>
	public class UserCharacter
	{
		public int id;
		public int clv;
		public int exp;
		public int cash;
		public List<UserLoadout> loadouts;
		public List<int> eq_loadouts;
		public List<int> eq_armours;
		public List<UserPhysical> physical;
		public UserTicket ticket_s;
		public UserTicket ticket_m;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// A user who can join a single battle as support.
	/// </summary>
	public class SupportUser
	{
		public int uid;
		public string name;
		public int title;
		public int chara;
		public int lv;
		public int login;
		public string message;
		public int relation;
		public int bonus;
		public List<UserArmour> eq_armours;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

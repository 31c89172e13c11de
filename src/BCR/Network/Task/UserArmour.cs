using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// An armour the user owns; dbid is its own number, id its kind.
	/// </summary>
	public class UserArmour
	{
		public int id;
		public int dbid;
		public int lv;
		public int exp;
		public int evo;
		public List<int> eq_charas;
		public int time;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}

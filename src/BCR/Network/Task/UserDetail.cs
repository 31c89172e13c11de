/*
 * A user's profile as public fields; ToString writes it, equipped lists included, as JSON.
 */
using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Profile of a user.
	/// </summary>
	public class UserDetail
	{
		public int uid;
		public string name;
		public int title;
		public int chara;
		public int lv;
		public int progress;
		public int single;
		public int multi;
		public string message;
		public int relation;
		/// <summary>
		/// Whole loadout objects, unlike UserCharacter.eq_loadouts, which holds plain ints.
		/// </summary>
		public List<UserLoadout> eq_loadouts;
		public List<UserArmour> eq_armours;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
